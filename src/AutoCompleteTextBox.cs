/*
 * Adds word-level autocompletion to a text box. Each unsuppressed edit, click or arrow move finds
 * the word at the caret between delimiter characters and filters AutoCompleteList down to longer
 * entries that start with it. Depending on the mode, it then lists those entries in a ListBox
 * below the text, inserts the rest of the chosen entry as selected text, or does both.
 * UpdateCurrentWord must run before UpdateSuggestions, which always ends in ShowSuggestions.
 * AcceptSuggestion writes the choice into the text and then clears the list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
namespace CustomControls
{
    public class AutoCompleteTextBox : UserControl{
		private System.ComponentModel.IContainer components = null;
		private TextBox textBox;
		private ListBox listBox;
		/// <summary>
		/// Entries that match the current word, in AutoCompleteList order; selectedIndex points
		/// into this list, and -1 means no suggestion is chosen.
		/// </summary>
		private List<string> suggestions = new List<string>();
		/// <summary>
		/// Text from wordStart to the word end found by GetWordEnd; it is set to empty whenever
		/// wordValid is false.
		/// </summary>
		private string currentWord = string.Empty;
		private int wordStart;
		/// <summary>
		/// Extra pixels added to the row height when ShowSuggestions sizes the drop-down.
		/// </summary>
		private int listBoxBorder;
		private int selectedIndex;
		private bool suppressTextChanged;
		private AutoCompleteModeEnum autoCompleteMode;
		private bool emptySuggest;
		private int maxDropDownSize;
		private int maxDropDownItems;
		private bool allWords;
		private StringComparison comparisonMode;
		private string delimiters;
		/// <summary>
		/// False when the mode is None, when AllWords is off and the caret is past the first word,
		/// or when append mode finds the caret mid-word; UpdateSuggestions then offers nothing.
		/// </summary>
		private bool wordValid;
		private List<string> autoCompleteList;
		private bool tabComplete;
		private bool enterComplete;
		private bool rightComplete;
		private bool replaceWord;

		public AutoCompleteTextBox() {
			this.InitializeComponent();
			this.suppressTextChanged = false;
			this.listBoxBorder = Math.Abs(this.listBox.ClientRectangle.Height);
			this.wordValid = false;
			this.delimiters = StringTable.Get(93296643);
			this.wordStart = 0;
			this.selectedIndex = -1;
			this.AutoCompleteList = null;
			this.autoCompleteMode = AutoCompleteModeEnum.Suggest;
			this.emptySuggest = false;
			// MaxDropDownSize limits only the visible rows. A MaxDropDownItems of 0 means no
			// limit, because the count is compared only after an add and so never equals 0.
			this.maxDropDownSize = 10;
			this.maxDropDownItems = 0;
			this.allWords = true;
			this.comparisonMode = StringComparison.CurrentCultureIgnoreCase;
			this.TabComplete = false;
			this.EnterComplete = true;
			this.ReplaceWord = true;
			this.RightComplete = false;
			this.AutoCompleteList = null;
		}

		protected override void Dispose(bool disposing) {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

		private void InitializeComponent() {
			this.textBox = new TextBox();
			this.listBox = new ListBox();
			this.SuspendLayout();

			this.textBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.textBox.HideSelection = false;
			this.textBox.Location = new System.Drawing.Point(0, 0);
			this.textBox.Name = StringTable.Get(93296710);
			this.textBox.Size = new System.Drawing.Size(150, 20);
			this.textBox.TabIndex = 0;
			this.textBox.Click += new System.EventHandler(this.textBox_Click);
			this.textBox.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			this.textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
			this.listBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listBox.FormattingEnabled = true;
			this.listBox.Location = new System.Drawing.Point(0, 20);
			this.listBox.Name = StringTable.Get(93296724);
			this.listBox.Size = new System.Drawing.Size(150, 0);
			this.listBox.TabIndex = 1;
			this.listBox.Visible = false;
			this.listBox.Click += new System.EventHandler(this.listBox_Click);
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.listBox);
			this.Controls.Add(this.textBox);
			this.Name = StringTable.Get(93296697);
			this.Size = new System.Drawing.Size(150, 20);
			this.Enter += new System.EventHandler(this.AutoCompleteTextBox_Enter);
			this.Leave += new System.EventHandler(this.AutoCompleteTextBox_Leave);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// A new list is read only by the next UpdateSuggestions, so the shown suggestions stay
		/// unchanged until the next edit, click or refreshing property change.
		/// </summary>
		public List<string> AutoCompleteList {
			get {
				return this.autoCompleteList;
			}
			set {
				this.autoCompleteList = value;
			}
		}

		public bool TabComplete {
			get {
				return this.tabComplete;
			}
			set {
				this.tabComplete = value;
			}
		}

		public bool EnterComplete {
			get {
				return this.enterComplete;
			}
			set {
				this.enterComplete = value;
			}
		}

		public bool RightComplete {
			get {
				return this.rightComplete;
			}
			set {
				this.rightComplete = value;
			}
		}

		public bool ReplaceWord {
			get {
				return this.replaceWord;
			}
			set {
				this.replaceWord = value;
			}
		}

		/// <summary>
		/// Setting Text does not raise suppressTextChanged, so its TextChanged recomputes the word
		/// and the suggestions.
		/// </summary>
		public override string Text {
			get {
				return this.textBox.Text;
			}
			set {
				this.textBox.Text = value;
			}
		}

		/// <summary>
		/// This setter and the setters that follow rerun UpdateSuggestions so the change shows at
		/// once; AllWords and Delimiters call UpdateCurrentWord first because they move the word
		/// bounds.
		/// </summary>
		public AutoCompleteModeEnum AutoCompleteMode {
			get {
				return this.autoCompleteMode;
			}
			set {
				this.autoCompleteMode = value;
				this.UpdateSuggestions();
			}
		}

		public bool EmptySuggest {
			get {
				return this.emptySuggest;
			}
			set {
				this.emptySuggest = value;
				this.UpdateSuggestions();
			}
		}

		public int MaxDropDownSize {
			get {
				return this.maxDropDownSize;
			}
			set {
				this.maxDropDownSize = value;
				this.UpdateSuggestions();
			}
		}

		public int MaxDropDownItems {
			get {
				return this.maxDropDownItems;
			}
			set {
				this.maxDropDownItems = value;
				this.UpdateSuggestions();
			}
		}

		public bool AllWords {
			get {
				return this.allWords;
			}
			set {
				this.allWords = value;
				this.UpdateCurrentWord();
				this.UpdateSuggestions();
			}
		}

		public StringComparison ComparisonMode {
			get {
				return this.comparisonMode;
			}
			set {
				this.comparisonMode = value;
				this.UpdateSuggestions();
			}
		}

		public string Delimiters {
			get {
				return this.delimiters;
			}
			set {
				this.delimiters = value;
				this.UpdateCurrentWord();
				this.UpdateSuggestions();
			}
		}

		private void textBox_Click(object sender, System.EventArgs e) {
			this.UpdateCurrentWord();
			this.UpdateSuggestions();
		}

		/// <summary>
		/// Programmatic edits set the flag so their one TextChanged does not recompute the word,
		/// and clear it after the edit, as an edit that changes nothing raises no TextChanged.
		/// </summary>
		private void textBox_TextChanged(object sender, System.EventArgs e) {
			if (this.suppressTextChanged){
				this.suppressTextChanged = false;
				return;
			}
			this.UpdateCurrentWord();
			this.UpdateSuggestions();
		}

		/// <summary>
		/// Removes any earlier appended remainder (the current selection), inserts the chosen
		/// entry's tail after the typed word, and selects that tail so the next keystroke replaces
		/// it. Example: with "ap" typed at wordStart 0 and "apple" chosen, the text becomes "apple"
		/// with selection start 2 and length 3. The typed characters keep their casing.
		/// </summary>
		private void AppendSuggestion(bool clearIfNone) {
			if (this.selectedIndex >= 0 && this.selectedIndex < this.suggestions.Count){
				string text = this.textBox.Text;
				if (this.textBox.SelectionLength != 0){
					text = text.Remove(this.textBox.SelectionStart, this.textBox.SelectionLength);
				}
				string suggestion = this.suggestions[this.selectedIndex];
				string remainder = suggestion.Substring(this.currentWord.Length);
				this.suppressTextChanged = true;
				this.textBox.Text = text.Insert(this.wordStart + this.currentWord.Length, remainder);
				this.suppressTextChanged = false;
				this.textBox.SelectionStart = this.wordStart + this.currentWord.Length;
				this.textBox.SelectionLength = remainder.Length;
				return;
			}
			// With nothing to append, this erases a stale selected remainder, such as when further
			// typing no longer matches the old entry.
			if (clearIfNone){
				this.suppressTextChanged = true;
				this.textBox.SelectedText = string.Empty;
				this.suppressTextChanged = false;
			}
		}

		/// <summary>
		/// Rebuilds the ListBox from suggestions and resets selectedIndex. In suggest modes it
		/// shows and sizes the list or hides it; in append modes it then inserts the first entry
		/// unless a row was already chosen.
		/// </summary>
		private void ShowSuggestions() {
			this.listBox.Items.Clear();
			int previousIndex = this.selectedIndex;
			this.selectedIndex = -1;
			if (this.IsSuggestMode()){
				for (int i = 0; i < this.suggestions.Count; i++){
					this.listBox.Items.Add(this.suggestions[i]);
				}
				if (this.listBox.Items.Count > 0){
					if (this.listBox.SelectedIndex == -1){
						this.listBox.SelectedIndex = 0;
					}
					this.selectedIndex = this.listBox.SelectedIndex;
					this.listBox.Visible = true;
					// Example: with MaxDropDownSize 10, 25 items and ItemHeight 13, the list is
					// 130 pixels plus listBoxBorder tall, and the control grows to the text box
					// height plus that.
					int dropDownHeight = Math.Min(this.MaxDropDownSize, this.listBox.Items.Count) * this.listBox.ItemHeight + this.listBoxBorder;
					this.Height = this.textBox.Height + dropDownHeight;
				} else {
					this.listBox.Visible = false;
					this.Height = this.textBox.Height;
				}
			}
			if (this.IsAppendMode()){
				if (this.selectedIndex == -1 && this.suggestions.Count > 0){
					this.selectedIndex = 0;
				}
				// A stale remainder is erased only when a suggestion was chosen before this
				// rebuild.
				this.AppendSuggestion(previousIndex != -1);
			}
		}

		private void UpdateSuggestions() {
			this.suggestions.Clear();
			if (this.AutoCompleteList != null && this.wordValid){
				if (this.currentWord.Length > 0){
					for (int i = 0; i < this.AutoCompleteList.Count; i++){
						// The strict length test leaves out an entry equal to the word. Example:
						// for "ap" with CurrentCultureIgnoreCase, the list "ap", "apple",
						// "Apricot" yields "apple" and "Apricot".
						if (this.currentWord.Length < this.AutoCompleteList[i].Length && this.AutoCompleteList[i].StartsWith(this.currentWord, this.comparisonMode)){
							this.suggestions.Add(this.AutoCompleteList[i]);
							if (this.suggestions.Count == this.MaxDropDownItems){
								break;
							}
						}
					}
				} else if (this.EmptySuggest){
					for (int i = 0; i < this.AutoCompleteList.Count; i++){
						this.suggestions.Add(this.AutoCompleteList[i]);
						if (this.suggestions.Count == this.MaxDropDownItems){
							break;
						}
					}
				}
			}
			this.ShowSuggestions();
		}

		private void ClearSuggestions() {
			this.suggestions.Clear();
			this.ShowSuggestions();
		}

		private bool IsAutoCompleteEnabled() {
			return this.autoCompleteMode != AutoCompleteModeEnum.None;
		}

		private bool IsDelimiter(char c) {
			return this.delimiters.IndexOf(c) != -1;
		}

		/// <summary>
		/// Scans left from the caret to the nearest delimiter. Example: for "foo bar" with the
		/// caret at 6 and space as a delimiter, the scan stops at index 3 and the method returns 4.
		/// </summary>
		private int GetWordStart() {
			if (this.textBox.Text.Length == 0){
				return 0;
			}
			for (int i = this.textBox.SelectionStart - 1; i >= 0; i--){
				if (this.IsDelimiter(this.textBox.Text[i])){
					return i + 1;
				}
			}
			return 0;
		}

		private int GetWordEnd() {
			if (this.textBox.Text.Length == 0){
				return 0;
			}
			// In append modes, any text after the caret is the selected remainder, so the word
			// ends at the caret; otherwise the scan runs to the next delimiter.
			if (this.IsAppendMode()){
				return this.textBox.SelectionStart;
			}
			int i = this.textBox.SelectionStart;
			for (; i < this.textBox.Text.Length; i++){
				if (this.IsDelimiter(this.textBox.Text[i])){
					break;
				}
			}
			return i;
		}

		private bool IsSuggestMode() {
			return this.autoCompleteMode == AutoCompleteModeEnum.Suggest || this.autoCompleteMode == AutoCompleteModeEnum.SuggestAppend;
		}

		private bool IsAppendMode() {
			return this.autoCompleteMode == AutoCompleteModeEnum.Append || this.autoCompleteMode == AutoCompleteModeEnum.SuggestAppend;
		}

		private void UpdateCurrentWord() {
			this.wordValid = false;
			if (this.IsAutoCompleteEnabled()){
				this.wordStart = this.GetWordStart();
				// With AllWords off, only a word that begins at index 0 is completed.
				if (!this.allWords && this.wordStart > 0){
					this.currentWord = string.Empty;
					return;
				}
				int wordEnd = this.GetWordEnd();
				// Append modes need the caret at a word's end; text that continues past it without
				// a delimiter makes the word invalid.
				if (this.IsAppendMode() && wordEnd < this.textBox.Text.Length && !this.IsDelimiter(this.textBox.Text[wordEnd])){
					this.currentWord = string.Empty;
					return;
				}
				this.wordValid = true;
				this.currentWord = this.textBox.Text.Substring(this.wordStart, wordEnd - this.wordStart);
				return;
			}
			this.currentWord = string.Empty;
		}

		private void listBox_Click(object sender, System.EventArgs e) {
			if (this.listBox.SelectedItem != null){
				this.selectedIndex = this.listBox.SelectedIndex;
				if (this.IsAppendMode()){
					this.AppendSuggestion(false);
				}
				this.AcceptSuggestion();
			}
		}

		/// <summary>
		/// Commits the chosen entry. With ReplaceWord on, the typed word is replaced, so the
		/// entry's casing wins; otherwise only the untyped tail is added. Example: "ap" with
		/// "Apricot" in Suggest mode and ReplaceWord on gives "Apricot", with the caret at 7.
		/// </summary>
		private void AcceptSuggestion() {
			if (this.selectedIndex < 0 || this.selectedIndex >= this.suggestions.Count){
				return;
			}
			string text = this.textBox.Text;
			string suggestion = this.suggestions[this.selectedIndex];
			int wordLength = this.currentWord.Length;
			int insertAt;
			string insertText;
			if (this.ReplaceWord){
				text = text.Remove(this.wordStart, wordLength);
				insertAt = this.wordStart;
				if (this.IsAppendMode()){
					// In append modes the tail is already in the text, so only the typed part is
					// swapped for the entry's own characters.
					insertText = suggestion.Substring(0, this.currentWord.Length);
				} else {
					insertText = suggestion;
				}
			} else {
				insertAt = this.wordStart + wordLength;
				insertText = suggestion.Substring(wordLength);
			}
			if (this.autoCompleteMode == AutoCompleteModeEnum.Suggest){
				// This assignment is not suppressed, so TextChanged recomputes the suggestions;
				// the ClearSuggestions call at the end then drops them.
				this.textBox.Text = text.Insert(insertAt, insertText);
				this.textBox.SelectionStart = insertAt + insertText.Length;
				this.textBox.SelectionLength = 0;
			} else if (this.IsAppendMode()){
				if (this.ReplaceWord){
					this.suppressTextChanged = true;
					this.textBox.Text = text.Insert(insertAt, insertText);
					this.suppressTextChanged = false;
				}
				// Moves the caret past the appended tail and deselects it.
				this.textBox.SelectionStart = this.wordStart + suggestion.Length;
				this.textBox.SelectionLength = 0;
			}
			this.ClearSuggestions();
		}

		private void textBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			// Handled stops the TextBox from also acting on Enter.
			if (this.selectedIndex != -1 && e.KeyCode == Keys.Return && this.EnterComplete){
				this.AcceptSuggestion();
				e.Handled = true;
			}
			if (e.KeyCode == Keys.Left){
				// The appended selection is removed before the caret steps one character, so the
				// step counts from the typed text; Handled keeps the TextBox from moving the caret
				// again.
				if (this.IsAppendMode() && this.selectedIndex != -1){
					this.suppressTextChanged = true;
					this.textBox.SelectedText = string.Empty;
					this.suppressTextChanged = false;
				}
				this.textBox.SelectionStart = Math.Max(this.textBox.SelectionStart - 1, 0);
				this.textBox.SelectionLength = 0;
				this.UpdateCurrentWord();
				this.UpdateSuggestions();
				e.Handled = true;
				return;
			}
			if (e.KeyCode == Keys.Right){
				// With RightComplete off, Right behaves like Left in the other direction.
				if (this.selectedIndex != -1 && this.RightComplete){
					this.AcceptSuggestion();
				} else {
					if (this.IsAppendMode() && this.selectedIndex != -1){
						this.suppressTextChanged = true;
						this.textBox.SelectedText = string.Empty;
						this.suppressTextChanged = false;
					}
					this.textBox.SelectionStart = Math.Min(this.textBox.SelectionStart + 1, this.textBox.Text.Length);
					this.textBox.SelectionLength = 0;
					this.UpdateCurrentWord();
					this.UpdateSuggestions();
				}
				e.Handled = true;
				return;
			}
			// The ListBox selection and selectedIndex both wrap at either end; with no
			// suggestions, selectedIndex goes back to -1.
			if (e.KeyCode == Keys.Down){
				if (this.listBox.Items.Count > 0){
					if (this.listBox.SelectedIndex < this.listBox.Items.Count - 1){
						this.listBox.SelectedIndex += 1;
					} else {
						this.listBox.SelectedIndex = 0;
					}
				}
				if (this.selectedIndex < this.suggestions.Count - 1){
					this.selectedIndex++;
				} else {
					this.selectedIndex = this.suggestions.Count > 0 ? 0 : -1;
				}
				if (this.IsAppendMode()){
					this.AppendSuggestion(false);
				}
				e.Handled = true;
				return;
			}
			if (e.KeyCode == Keys.Up){
				if (this.listBox.Items.Count > 0){
					if (this.listBox.SelectedIndex > 0){
						this.listBox.SelectedIndex -= 1;
					} else {
						this.listBox.SelectedIndex = this.listBox.Items.Count - 1;
					}
				}
				if (this.selectedIndex > 0){
					this.selectedIndex--;
				} else {
					this.selectedIndex = this.suggestions.Count - 1;
				}
				if (this.IsAppendMode()){
					this.AppendSuggestion(false);
				}
				e.Handled = true;
				return;
			}
			// Backspace and Delete are not handled here, so the TextBox still applies them after
			// the appended selection is removed. Example: "ap[ple]" with Backspace gives "a".
			if (e.KeyCode == Keys.Back){
				if (this.IsAppendMode()){
					this.suppressTextChanged = true;
					this.textBox.SelectedText = string.Empty;
					this.suppressTextChanged = false;
				}
			} else if (e.KeyCode == Keys.Delete && this.IsAppendMode()){
				this.suppressTextChanged = true;
				this.textBox.SelectedText = string.Empty;
				this.suppressTextChanged = false;
			}
		}

		/// <summary>
		/// Focus entering the control is passed to the inner text box.
		/// </summary>
		private void AutoCompleteTextBox_Enter(object sender, System.EventArgs e) {
			this.OnGotFocus(e);
			this.textBox.Focus();
		}

		private void AutoCompleteTextBox_Leave(object sender, System.EventArgs e) {
			this.OnLostFocus(e);
			// Leaving the control hides the list and, in append modes, erases the appended
			// remainder.
			this.ClearSuggestions();
		}

		protected override bool ProcessDialogKey(Keys key) {
			// Tab is caught here, before focus can move, and only when TabComplete is on and a
			// suggestion is chosen; returning true consumes the key.
			if (key == Keys.Tab && this.TabComplete && this.selectedIndex != -1){
				this.AcceptSuggestion();
				return true;
			}
			return base.ProcessDialogKey(key);
		}

		/// <summary>
		/// IsSuggestMode and IsAppendMode both treat SuggestAppend as matching.
		/// </summary>
		public enum AutoCompleteModeEnum {
			None = 0,
			Suggest = 1,
			Append = 2,
			SuggestAppend = 3,
		}
    }
}
