/*
 * Drives an AutoCompleteTextBox through its inner TextBox and ListBox, which the constructor finds
 * by type among the control's children, and checks text, selection, list contents and control
 * height after typing, key presses, clicks and leaving. xUnit builds a new instance for each test,
 * so every test starts with a fresh control that uses a space as its delimiter and has six
 * entries. Key presses and clicks reach the protected event raisers through reflection. Listed
 * reports a hidden list as empty, so one assertion checks both that the list is closed and that it
 * has no items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Mode = CustomControls.AutoCompleteTextBox.AutoCompleteModeEnum;

namespace CustomControls.Tests
{
	public class AutoCompleteTextBoxTests{
		private AutoCompleteTextBox control;
		private TextBox box;
		private ListBox list;

		public AutoCompleteTextBoxTests() {
			this.control = new AutoCompleteTextBox();
			this.control.Delimiters = " ";
			this.control.AutoCompleteList = new List<string> { "cart", "car", "cat", "Carbon", "dog", "ca" };
			this.box = Ui.Find<TextBox>(this.control);
			this.list = Ui.Find<ListBox>(this.control);
		}

		/// <summary>
		/// Types at the caret, replacing the selection.
		/// </summary>
		private void Type(string text) {
			// Setting SelectedText replaces any selected appended tail, so the next typed letters
			// overwrite it as real typing would.
			this.box.SelectedText = text;
		}

		private void Press(Keys key) {
			Ui.Call(this.box, "OnKeyDown", new KeyEventArgs(key));
		}

		private string[] Listed() {
			return this.list.Visible ? this.list.Items.Cast<string>().ToArray() : new string[0];
		}

		private void AssertText(string text, int selectionStart, int selectionLength) {
			Assert.Equal(text, this.box.Text);
			Assert.Equal(selectionStart, this.box.SelectionStart);
			Assert.Equal(selectionLength, this.box.SelectionLength);
		}

		[Fact]
		public void SuggestListsLongerEntriesStartingWithTheWordAndGrowsToFit() {
			this.Type("red ca");
			// Only the word after the last space is matched. The exact entry "ca" is left out,
			// "Carbon" matches regardless of case, and the order follows AutoCompleteList.
			Assert.Equal(new[] { "cart", "car", "cat", "Carbon" }, this.Listed());
			// The height the list adds beyond its four items, measured so that later expected
			// heights can be built from item counts.
			int border = this.control.Height - this.box.Height - 4 * this.list.ItemHeight;
			Assert.True(border > 0);
			this.control.MaxDropDownSize = 2;
			Assert.Equal(4, this.Listed().Length);
			// With MaxDropDownSize at 2, all four entries stay listed, but the control only grows
			// by two item heights plus the same border.
			Assert.Equal(this.box.Height + 2 * this.list.ItemHeight + border, this.control.Height);
			this.control.MaxDropDownItems = 3;
			Assert.Equal(new[] { "cart", "car", "cat" }, this.Listed());
		}

		[Fact]
		public void AppendSelectsTheTailAndBackspaceRemovesIt() {
			this.control.AutoCompleteMode = Mode.Append;
			this.Type("c");
			this.Type("a");
			// "ca" is completed from the first match, "cart", and the appended "rt" (start 2,
			// length 2) is selected.
			this.AssertText("cart", 2, 2);
			Assert.False(this.list.Visible);
			this.Press(Keys.Back);
			this.AssertText("ca", 2, 0);
		}

		[Fact]
		public void DownAndUpWrapAndTheTailFollows() {
			this.Type("ca");
			for (int i = 0; i < 3; i++){
				// Typing selects the first suggestion, so three Downs move through car and cat to
				// Carbon.
				this.Press(Keys.Down);
			}
			Assert.Equal("Carbon", this.list.SelectedItem);
			this.Press(Keys.Down);
			Assert.Equal("cart", this.list.SelectedItem);
			this.Press(Keys.Up);
			Assert.Equal("Carbon", this.list.SelectedItem);

			this.box.Text = string.Empty;
			this.control.AutoCompleteMode = Mode.SuggestAppend;
			this.Type("ca");
			this.AssertText("cart", 2, 2);
			this.Press(Keys.Down);
			this.AssertText("car", 2, 1);
			Assert.Equal("car", this.list.SelectedItem);
			this.Press(Keys.Up);
			this.Press(Keys.Up);
			// Two Ups from car pass cart and wrap to Carbon. The typed "ca" is kept and only
			// "rbon" is appended.
			this.AssertText("carbon", 2, 4);
			Assert.Equal("Carbon", this.list.SelectedItem);
			// With one suggestion, Down puts back the same tail and the next edit still counts.
			this.Type("rb");
			this.Press(Keys.Down);
			this.AssertText("carbon", 4, 2);
			this.Type(" d");
			// " d" replaces the selected "on", giving "carb d", and then "og" is appended from
			// dog.
			this.AssertText("carb dog", 6, 2);
		}

		[Theory]
		[InlineData("Enter")]
		[InlineData("Tab")]
		[InlineData("Right")]
		[InlineData("Click")]
		public void AcceptingPutsTheChosenEntryInAndCloses(string how) {
			this.control.TabComplete = true;
			this.control.RightComplete = true;
			this.Type("red CA");
			// Down moves from car's neighbour cart to "car", which Enter, Tab and Right accept.
			// The Click case picks index 2, "cat".
			this.Press(Keys.Down);
			if (how == "Enter"){
				this.Press(Keys.Return);
			} else if (how == "Tab"){
				// Tab arrives through the control's ProcessDialogKey, which must report the key as
				// handled.
				Assert.True((bool)Ui.Call(this.control, "ProcessDialogKey", Keys.Tab));
			} else if (how == "Right"){
				this.Press(Keys.Right);
			} else {
				this.list.SelectedIndex = 2;
				Ui.Call(this.list, "OnClick", EventArgs.Empty);
			}
			this.AssertText(how == "Click" ? "red cat" : "red car", 7, 0);
			Assert.Empty(this.Listed());
			// Closing the list shrinks the control back to the height of the box alone.
			Assert.Equal(this.box.Height, this.control.Height);
		}

		[Fact]
		public void AcceptingKeepsTheTypedLettersWithoutReplaceWord() {
			this.control.ReplaceWord = false;
			this.Type("CA");
			this.Press(Keys.Return);
			// Without ReplaceWord, the typed "CA" stays and only "rt" is added.
			this.AssertText("CArt", 4, 0);

			this.box.Text = string.Empty;
			this.control.ReplaceWord = true;
			this.control.AutoCompleteMode = Mode.Append;
			this.Type("CA");
			// In Append mode the pending text keeps the typed case, but accepting with ReplaceWord
			// puts in the entry's own spelling.
			this.AssertText("CArt", 2, 2);
			this.Press(Keys.Return);
			this.AssertText("cart", 4, 0);
		}

		[Fact]
		public void KeysWithoutTheirCompleteFlagDoNotAccept() {
			this.control.EnterComplete = false;
			this.Type("ca");
			this.Press(Keys.Return);
			this.Press(Keys.Right);
			Ui.Call(this.control, "ProcessDialogKey", Keys.Tab);
			Assert.Equal("ca", this.box.Text);
		}

		[Fact]
		public void WordRulesDecideWhatIsOffered() {
			this.control.AllWords = false;
			this.Type("ca");
			Assert.Equal(4, this.Listed().Length);
			this.Type(" ca");
			// With AllWords off, only the first word gets suggestions, so the second "ca" lists
			// nothing.
			Assert.Empty(this.Listed());

			this.box.Text = string.Empty;
			this.control.EmptySuggest = true;
			Ui.Call(this.box, "OnClick", EventArgs.Empty);
			// EmptySuggest plus a click on the empty box lists all six entries, "ca" included.
			Assert.Equal(6, this.Listed().Length);

			// Append completes only when the caret ends the word.
			this.control.AutoCompleteMode = Mode.Append;
			this.box.Text = "t";
			this.box.Select(0, 0);
			this.Type("ca");
			// The caret sits before "t", so the word continues past it and nothing is appended.
			this.AssertText("cat", 2, 0);

			this.box.Text = string.Empty;
			this.control.AutoCompleteMode = Mode.None;
			this.Type("ca");
			Assert.Equal("ca", this.box.Text);
			Assert.Empty(this.Listed());

			this.box.Text = string.Empty;
			this.control.AutoCompleteMode = Mode.SuggestAppend;
			this.control.AutoCompleteList = null;
			this.Type("ca");
			Assert.Equal("ca", this.box.Text);
			Assert.Empty(this.Listed());
		}

		[Fact]
		public void LeavingClosesTheList() {
			this.Type("ca");
			Assert.True(this.list.Visible);
			Ui.Call(this.control, "OnLeave", EventArgs.Empty);
			Assert.Empty(this.Listed());
			Assert.Equal(this.box.Height, this.control.Height);
		}
	}
}
