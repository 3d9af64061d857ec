/*
 * Smart enum of four operations named Null, OpenEdit, SaveClose and AbortEdit, valued 0 to 3.
 */
using Ardalis.SmartEnum;

namespace DortaRia
{
    public class OilTypeOperation : SmartEnum<OilTypeOperation>
    {
        private OilTypeOperation(string name, int value) : base(name, value)
        {
        }

        /// <summary>
        /// Null is an ordinary entry named "Null", not a null reference; looking up value 0 returns
        /// it.
        /// </summary>
        public static readonly OilTypeOperation Null = new OilTypeOperation(nameof(Null), 0);
        public static readonly OilTypeOperation OpenEdit = new OilTypeOperation(nameof(OpenEdit), 1);
        public static readonly OilTypeOperation SaveClose = new OilTypeOperation(nameof(SaveClose), 2);
        public static readonly OilTypeOperation AbortEdit = new OilTypeOperation(nameof(AbortEdit), 3);
    }
}
