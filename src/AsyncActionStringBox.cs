/*
 * Text box whose value is the text itself, so both conversions return their input unchanged.
 */
using System.Windows.Forms;
using log4net;

namespace DortaRia
{
	public class AsyncActionStringBox : AsyncActionTextBox<string>
	{
		protected override string ValueToString(string value) => value;
		protected override string StringToValue(string text) => text;
	}
}
