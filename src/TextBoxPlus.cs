/*
 * Pairs a text box with a button docked on its right. ButtonClicked is raised with this control,
 * not the button, as sender. The text box selects all its text when it gains focus by keyboard or
 * on the first plain click after focus arrives; later clicks place the caret normally.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
namespace CustomControls
{
    public class TextBoxPlus : UserControl{
		private System.ComponentModel.IContainer components = null;
		private Panel buttonPanel;
		private Button button;
		private Panel textPanel;
		private TextBox textBox;
		private bool allSelected;
		private EventHandler buttonClickedHandler;

		public TextBoxPlus() {
			this.InitializeComponent();
			this.textBox.GotFocus += new System.EventHandler(this.textBox_GotFocus);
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
			this.buttonPanel = new Panel();
			this.button = new Button();
			this.textPanel = new Panel();
			this.textBox = new TextBox();
			this.buttonPanel.SuspendLayout();
			this.textPanel.SuspendLayout();
			this.SuspendLayout();

			this.buttonPanel.Controls.Add(this.button);
			this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Right;
			this.buttonPanel.Location = new System.Drawing.Point(129, 0);
			this.buttonPanel.Margin = new System.Windows.Forms.Padding(0);
			this.buttonPanel.Name = StringTable.Get(93296667);
			this.buttonPanel.Size = new System.Drawing.Size(24, 20);
			this.buttonPanel.TabIndex = 2;
			this.button.Dock = System.Windows.Forms.DockStyle.Fill;
			this.button.Font = new System.Drawing.Font(StringTable.Get(93296877), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.button.Location = new System.Drawing.Point(0, 0);
			this.button.Name = StringTable.Get(93296840);
			this.button.Size = new System.Drawing.Size(24, 20);
			this.button.TabIndex = 1;
			this.button.Text = StringTable.Get(93296837);
			this.button.UseVisualStyleBackColor = true;
			this.button.Click += new System.EventHandler(this.button_Click);
			this.textPanel.Controls.Add(this.textBox);
			this.textPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textPanel.Location = new System.Drawing.Point(0, 0);
			this.textPanel.Margin = new System.Windows.Forms.Padding(0);
			this.textPanel.Name = StringTable.Get(93296863);
			this.textPanel.Size = new System.Drawing.Size(129, 20);
			this.textPanel.TabIndex = 3;
			this.textBox.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.textBox.Location = new System.Drawing.Point(0, 1);
			this.textBox.Name = StringTable.Get(93296814);
			this.textBox.Size = new System.Drawing.Size(129, 20);
			this.textBox.TabIndex = 0;
			this.textBox.Enter += new System.EventHandler(this.textBox_Enter);
			this.textBox.Leave += new System.EventHandler(this.textBox_Leave);
			this.textBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.textBox_MouseUp);
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.Controls.Add(this.textPanel);
			this.Controls.Add(this.buttonPanel);
			this.Name = StringTable.Get(93296824);
            this.Size = new System.Drawing.Size(153, 20);
			this.Load += new System.EventHandler(this.TextBoxPlus_Load);
			this.buttonPanel.ResumeLayout(false);
			this.textPanel.ResumeLayout(false);
			this.textPanel.PerformLayout();
			this.ResumeLayout(false);
        }

		private void textBox_GotFocus(object sender, System.EventArgs e) {
			// A mouse press during focus would collapse a SelectAll, so mouse focus is left to
			// textBox_MouseUp.
			if (Control.MouseButtons == MouseButtons.None){
				this.textBox.SelectAll();
				this.allSelected = true;
			}
		}

		public override string Text {
			get {
				return this.textBox.Text;
			}
			set {
				this.textBox.Text = value;
			}
		}

		public TextBox Box {
			get {
				return this.textBox;
			}
		}

		public Button Button {
			get {
				return this.button;
			}
		}

		/// <summary>
		/// Both accessors retry the compare-exchange until no other thread has changed the handler
		/// between the read and the swap.
		/// </summary>
		public event EventHandler ButtonClicked {
			add{
				EventHandler current = this.buttonClickedHandler;
				EventHandler expected;
				do{
					expected = current;
					EventHandler combined = (EventHandler)Delegate.Combine(expected, value);
					current = Interlocked.CompareExchange<EventHandler>(ref this.buttonClickedHandler, combined, expected);
				} while(current != expected);
			}
			remove{
				EventHandler current = this.buttonClickedHandler;
				EventHandler expected;
				do{
					expected = current;
					EventHandler remaining = (EventHandler)Delegate.Remove(expected, value);
					current = Interlocked.CompareExchange<EventHandler>(ref this.buttonClickedHandler, remaining, expected);
				}while(current != expected);
			}
		}

		private void button_Click(object sender, System.EventArgs e) {
			if (this.buttonClickedHandler != null){
				this.buttonClickedHandler(this, e);
			}
		}

		private void textBox_Enter(object sender, System.EventArgs e) {
			this.textBox.SelectAll();
		}

		private void textBox_Leave(object sender, System.EventArgs e) {
			this.allSelected = false;
		}

		private void textBox_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
			// allSelected makes only the first click after focus select all; a drag selection is
			// kept, and Leave resets the flag.
			if (!this.allSelected && this.textBox.SelectionLength == 0){
				this.allSelected = true;
				this.textBox.SelectAll();
			}
		}

		private void TextBoxPlus_Load(object sender, System.EventArgs e) {
			this.textBox.Focus();
		}
    }
}
