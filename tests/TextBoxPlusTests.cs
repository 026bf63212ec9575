/*
 * Checks that TextBoxPlus forwards clicks on its button as ButtonClicked, and that its box selects
 * all text on entry. Events are raised by calling the protected methods of the Button and Box
 * through reflection.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace CustomControls.Tests
{
	public class TextBoxPlusTests{
		private TextBoxPlus control = new TextBoxPlus();

		[Fact]
		public void ButtonClickRaisesButtonClickedWithTheControlAsSender() {
			int calls = 0;
			string seen = null;
			EventHandler handler = (sender, e) => { calls++; seen = ((TextBoxPlus)sender).Text; };
			this.control.Text = "abc";
			this.control.ButtonClicked += handler;
			Ui.Call(this.control.Button, "OnClick", EventArgs.Empty);
			Assert.Equal(1, calls);
			Assert.Equal("abc", seen);
			// After the handler is removed, a further click must leave the count at one.
			this.control.ButtonClicked -= handler;
			Ui.Call(this.control.Button, "OnClick", EventArgs.Empty);
			Assert.Equal(1, calls);
		}

		[Fact]
		public void EnteringSelectsAllAndOnlyTheFirstMouseUpSelectsAllAgain() {
			TextBox box = this.control.Box;
			this.control.Text = "hello";
			Ui.Call(box, "OnEnter", EventArgs.Empty);
			Assert.Equal(5, box.SelectionLength);
			MouseEventArgs mouseUp = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
			box.Select(2, 0);
			// The first mouse-up after entering selects all again, so a click that placed the
			// caret does not undo the select-all.
			Ui.Call(box, "OnMouseUp", mouseUp);
			Assert.Equal(0, box.SelectionStart);
			Assert.Equal(5, box.SelectionLength);
			box.Select(2, 0);
			// A second mouse-up keeps the caret where it was put.
			Ui.Call(box, "OnMouseUp", mouseUp);
			Assert.Equal(2, box.SelectionStart);
			Assert.Equal(0, box.SelectionLength);
			Ui.Call(box, "OnLeave", EventArgs.Empty);
			// Leaving resets the state, so the next mouse-up selects all again.
			Ui.Call(box, "OnMouseUp", mouseUp);
			Assert.Equal(5, box.SelectionLength);
			// Getting focus without a mouse button selects all and counts as the first mouse-up.
			Ui.Call(box, "OnLeave", EventArgs.Empty);
			box.Select(3, 0);
			Ui.Call(box, "OnGotFocus", EventArgs.Empty);
			Assert.Equal(5, box.SelectionLength);
			box.Select(3, 0);
			Ui.Call(box, "OnMouseUp", mouseUp);
			Assert.Equal(0, box.SelectionLength);
		}
	}
}
