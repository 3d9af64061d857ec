/*
 * Text box holding an unsigned 32-bit number, shown and parsed in decimal.
 */
using System;
using System.Windows.Forms;
using log4net;

namespace DortaRia
{
	public class AsyncActionUInt32Box : AsyncActionTextBox<UInt32>
	{
		protected override string ValueToString(uint value) => value.ToString();

		protected override uint StringToValue(string text)
		{
			UInt32 x;
			if (UInt32.TryParse(text, out x))
			{
				return x;
			}
			else
			{
				// Empty, negative or too-large text fails TryParse and throws, so no value reaches
				// the debounced action.
				throw new Exception($"NaN");
			}
		}
	}
}
