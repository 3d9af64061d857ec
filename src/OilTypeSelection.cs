/*
 * Smart enum of four oil types valued 0 to 3, each carrying a display Text that can differ from
 * its Name.
 */
namespace DortaRia
{
    public sealed class OilTypeSelection : Ardalis.SmartEnum.SmartEnum<OilTypeSelection>
    {
        /// <summary>
        /// Set only in the private constructor, so each entry's label stays fixed.
        /// </summary>
        public string Text { get; private set; }

        public static readonly OilTypeSelection Mineral = new OilTypeSelection(nameof(Mineral), 0, "Mineral");
        public static readonly OilTypeSelection Silicone = new OilTypeSelection(nameof(Silicone), 1, "Silicone");
        /// <summary>
        /// Name is NaturalEster but Text is "Natural Ester", so a lookup by name needs the Name
        /// form.
        /// </summary>
        public static readonly OilTypeSelection NaturalEster = new OilTypeSelection(nameof(NaturalEster), 2, "Natural Ester");
        public static readonly OilTypeSelection SyntheticEster = new OilTypeSelection(nameof(SyntheticEster), 3, "Synthetic Ester");

        private OilTypeSelection(string name, int value, string text) : base(name, value) { this.Text = text; }
    }
}
