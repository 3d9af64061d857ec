// Stand-in for the 5000-series monitor, for trying the Modbus RTU and DNP3 Ethernet connections here; no real device.
// Starts the Modbus RTU port and the DNP3 outstation port on 127.0.0.1 and waits until killed.
using System;
using System.Threading;

namespace GridscanStandIn
{
    public static class Program
    {
        /// <summary>
        /// Arguments: [modbusPort] [dnp3Port] [outstationAddress] [masterAddress], defaults 5020, 20000, 4, 3.
        /// </summary>
        public static void Main(string[] args)
        {
            int modbusPort = args.Length > 0 ? int.Parse(args[0]) : 5020;
            int dnp3Port = args.Length > 1 ? int.Parse(args[1]) : 20000;
            ushort address = args.Length > 2 ? ushort.Parse(args[2]) : (ushort)4;
            ushort master = args.Length > 3 ? ushort.Parse(args[3]) : (ushort)3;

            new ModbusBridge(modbusPort).Start();
            new Dnp3Outstation(dnp3Port, address, master).Start();

            Console.WriteLine("GridscanStandIn: stand-in for a 5000-series hydrogen monitor (no real device).");
            Console.WriteLine($"  Modbus RTU on 127.0.0.1:{modbusPort} (answered by VirtualGridscan5000, address 1)");
            Console.WriteLine($"  DNP3 outstation on 127.0.0.1:{dnp3Port} (address {address}, master {master})");
            Console.WriteLine("Runs until killed.");

            Thread.Sleep(Timeout.Infinite);
        }
    }
}
