/*
 * Smart enum with two modes, Field valued 0 and Lab valued 1.
 */
using Ardalis.SmartEnum;

namespace DortaRia
{
    public class OperatingMode : SmartEnum<OperatingMode>
    {
        private OperatingMode(string name, int value) : base(name, value)
        {
        }

        public static readonly OperatingMode Field = new OperatingMode(nameof(Field), 0);
        public static readonly OperatingMode Lab = new OperatingMode(nameof(Lab), 1);
    }
}
