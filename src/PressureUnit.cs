/*
 * Smart enum of five pressure units valued 0 to 4, each pairing its Name with a short Text label.
 */
namespace DortaRia
{
    public sealed class PressureUnit : Ardalis.SmartEnum.SmartEnum<PressureUnit>
    {
        /// <summary>
        /// Set only in the private constructor, so each entry's label stays fixed.
        /// </summary>
        public string Text { get; private set; }
        public static readonly PressureUnit AbsoluteAtmsopheres = new PressureUnit(nameof(AbsoluteAtmsopheres), 0, "ATM");
        /// <summary>
        /// A lookup by name needs Psi, the Name; PSI is only the Text label.
        /// </summary>
        public static readonly PressureUnit Psi = new PressureUnit(nameof(Psi), 1, "PSI");
        public static readonly PressureUnit Bars = new PressureUnit(nameof(Bars), 2, "BAR");
        public static readonly PressureUnit KiloPascals = new PressureUnit(nameof(KiloPascals), 3, "kPa");
        public static readonly PressureUnit InchesH2O = new PressureUnit(nameof(InchesH2O), 4, "in H20");

        private PressureUnit(string name, int value, string text) : base(name, value) { this.Text = text; }
    }
}
