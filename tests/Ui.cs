using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CustomControls.Tests
{
	/// <summary>
	/// Acts on a control as a user would, through its protected event raisers.
	/// </summary>
	internal static class Ui{
		public static object Call(Control control, string method, object argument) {
			MethodInfo info = control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { argument.GetType() }, null);
			return info.Invoke(control, new object[] { argument });
		}

		public static T Find<T>(Control parent) where T : Control {
			foreach (Control control in parent.Controls){
				if (control is T){
					return (T)control;
				}
			}
			return null;
		}
	}
}
