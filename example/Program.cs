using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CustomControls;

namespace Example
{
	/// <summary>
	/// A form holding a TextBoxPlus and, under it, an AutoCompleteTextBox. The first argument, if
	/// given, names the AutoCompleteTextBox's mode: None, Suggest, Append or SuggestAppend.
	/// </summary>
	internal static class Program{
		[STAThread]
		private static void Main(string[] args) {
			Form form = new Form();
			TextBoxPlus textBoxPlus = new TextBoxPlus();
			AutoCompleteTextBox autoCompleteTextBox = new AutoCompleteTextBox();
			textBoxPlus.Location = new Point(12, 12);
			textBoxPlus.Button.Text = "...";
			textBoxPlus.ButtonClicked += new System.EventHandler(delegate(object sender, EventArgs e) {
				form.Text = ((TextBoxPlus)sender).Text;
			});
			autoCompleteTextBox.Location = new Point(12, 48);
			autoCompleteTextBox.AutoCompleteList = new List<string> { "cart", "car", "cat", "Carbon", "dog" };
			autoCompleteTextBox.Delimiters = " ";
			if (args.Length > 0){
				autoCompleteTextBox.AutoCompleteMode = (AutoCompleteTextBox.AutoCompleteModeEnum)Enum.Parse(typeof(AutoCompleteTextBox.AutoCompleteModeEnum), args[0]);
			}
			form.ClientSize = new Size(240, 200);
			form.Controls.Add(textBoxPlus);
			form.Controls.Add(autoCompleteTextBox);
			Application.Run(form);
		}
	}
}
