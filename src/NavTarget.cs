/*
 * Lists the navigation targets Connect, Configuration, Realtime, Logs and Info as smart enum
 * entries valued 0 to 4.
 */
namespace DortaRia
{
    public sealed class NavTarget : Ardalis.SmartEnum.SmartEnum<NavTarget>
    {
        /// <summary>
        /// The private constructor keeps these five entries the only instances.
        /// </summary>
        private NavTarget(string name, int value) : base(name, value) { }
        public static readonly NavTarget Connect = new NavTarget(nameof(Connect), 0);
        public static readonly NavTarget Configuration = new NavTarget(nameof(Configuration), 1);
        public static readonly NavTarget Realtime = new NavTarget(nameof(Realtime), 2);
        public static readonly NavTarget Logs = new NavTarget(nameof(Logs), 3);
        public static readonly NavTarget Info = new NavTarget(nameof(Info), 4);
    }
}
