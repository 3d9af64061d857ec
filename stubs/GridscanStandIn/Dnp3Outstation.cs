// Stand-in for the 5000-series monitor, for trying the Modbus RTU and DNP3 Ethernet connections here; no real device.
// Its DNP3 outstation port: a point table seeded for every point Series5000Dnp3Device uses.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using DortaRia;

namespace GridscanStandIn
{
    /// <summary>
    /// DNP3 outstation over TCP on 127.0.0.1. Answers link frames addressed to its own address from
    /// its master: READ from the point table in the requested variation, WRITE and SELECT by
    /// storing the value and echoing it. Analog values are kept as double, strings as string, the
    /// clock as an offset from the host clock in ms, indications as bool.
    /// </summary>
    public class Dnp3Outstation : LoopbackServer
    {
        private const byte FunctionRead = 0x01;
        private const byte FunctionWrite = 0x02;
        private const byte FunctionSelect = 0x03;
        private const byte FunctionResponse = 0x81;
        private const byte Iin2NoFunctionCodeSupport = 0x01;
        private const byte Iin2ObjectUnknown = 0x02;
        private const byte Iin2ParameterError = 0x04;
        private const byte FlagOnline = 0x01;

        private readonly Dictionary<(byte group, int point), object> table = new Dictionary<(byte, int), object>();
        private ushort address;
        private ushort master;
        private int transportSeq;

        public Dnp3Outstation(int port, ushort address = 4, ushort master = 3) : base(port)
        {
            this.address = address;
            this.master = master;

            // Analog inputs
            table[(30, 0)] = (double)0x8008;        // status: unit ready, hydrogen measurement cycle
            table[(30, 1)] = 0.0;                   // error status
            table[(30, 2)] = 150.0;                 // hydrogen ppm
            table[(30, 6)] = 35.0;                  // PCB temperature
            table[(30, 7)] = 40.0;                  // oil temperature
            table[(30, 8)] = 25.0;                  // external temperature
            table[(30, 9)] = 12.5;                  // moisture %
            table[(30, 10)] = 14.7;                 // pressure
            table[(30, 11)] = 30.0;                 // water content
            table[(30, 13)] = 1.0;                  // pressure unit (Psi), written through point 0x17
            // Strings
            table[(110, 0)] = "6000-STANDIN";
            table[(110, 1)] = "SI-0001";
            table[(110, 2)] = "15/3/2021";          // manufacture date
            table[(110, 3)] = "20/3/2021";          // factory calibration date
            table[(110, 4)] = "1/6/2023";           // DGA calibration date
            table[(110, 5)] = "Stand-in Owner";
            table[(110, 6)] = "Stand-in Sub";
            table[(110, 7)] = "Stand-in TX";
            table[(110, 8)] = "Custom";             // custom oil name
            table[(110, 9)] = "StandIn 1.0";        // firmware revision
            // Device clock
            table[(50, 1)] = 0L;
            // Analog outputs
            table[(41, 0)] = 0.0;                   // custom oil operation: Null
            table[(41, 1)] = 0.0;                   // oil type: Mineral
            table[(41, 2)] = 1.0;                   // parity/stop bits: 8N1
            table[(41, 3)] = 3.0;                   // baud rate: 19200
            table[(41, 4)] = (double)address;       // own (source) address
            table[(41, 8)] = 0.0;                   // operating mode: Field
            table[(41, 0xA)] = (double)master;      // master (destination) address
            table[(41, 0xD)] = 0.05;                // Ostwald slope
            table[(41, 0xE)] = 0.0;                 // Ostwald offset
            table[(41, 0x11)] = 0.0;                // apply addressing
            table[(41, 0x13)] = 0.0;                // switch protocol
            // Internal indications
            table[(80, 4)] = false;                 // clock sync
            table[(80, 7)] = true;                  // device restart
        }

        protected override void Serve(NetworkStream stream)
        {
            byte[] frame;
            while ((frame = ReadLinkFrame(stream)) != null)
            {
                lock (table)
                {
                    byte[] reply = Answer(frame, out bool applyAddressing);
                    if (reply == null)
                    {
                        continue;
                    }
                    stream.Write(reply, 0, reply.Length);

                    if (applyAddressing)
                    {
                        address = (ushort)(double)table[(41, 4)];
                        master = (ushort)(double)table[(41, 0xA)];
                    }
                }
            }
        }

        /// <summary>
        /// Reads up to the next link frame (resynchronising on 05 64); null when the stream ends.
        /// </summary>
        private static byte[] ReadLinkFrame(NetworkStream stream)
        {
            var header = new byte[10];
            while (true)
            {
                if (!ReadFully(stream, header, 0, 2))
                {
                    return null;
                }
                while (header[0] != 0x05 || header[1] != 0x64)
                {
                    header[0] = header[1];
                    if (!ReadFully(stream, header, 1, 1))
                    {
                        return null;
                    }
                }
                if (!ReadFully(stream, header, 2, 8))
                {
                    return null;
                }
                if (header[2] < 5)
                {
                    continue;
                }

                var frame = new byte[DNP3.LinkFrameLength(header[2])];
                Array.Copy(header, frame, header.Length);
                if (!ReadFully(stream, frame, header.Length, frame.Length - header.Length))
                {
                    return null;
                }
                return frame;
            }
        }

        /// <summary>
        /// The reply to one link frame, or null when it gets none (bad CRC, other address or
        /// master, not unconfirmed user data). Call with the table locked.
        /// </summary>
        private byte[] Answer(byte[] frame, out bool applyAddressing)
        {
            applyAddressing = false;
            if (!DNP3.TryParseLinkFrame(frame, 0, out byte control, out UInt16 destination, out UInt16 source, out byte[] userData)
                || (control & 0x4F) != 0x44 || destination != address || source != master
                || userData == null || userData.Length < 3 || (userData[0] & 0xC0) != 0xC0)
            {
                return null;
            }

            var objects = new List<byte>();
            byte iin2 = Process(userData[2], userData, 3, objects, ref applyAddressing);

            var response = new List<byte>
            {
                (byte)(0xC0 | (transportSeq++ & 0x3F)),
                (byte)(0xC0 | (userData[1] & 0x0F)),
                FunctionResponse,
                0x00,
                iin2
            };
            if (iin2 == 0)
            {
                response.AddRange(objects);
            }

            return DNP3.BuildLinkFrame(0x44, master, address, response.ToArray());
        }

        /// <summary>
        /// Handles the request's object header at data[at]; adds the answer's object to objects
        /// and returns IIN2 (0 when all went well).
        /// </summary>
        private byte Process(byte function, byte[] data, int at, List<byte> objects, ref bool applyAddressing)
        {
            if (function != FunctionRead && function != FunctionWrite && function != FunctionSelect)
            {
                return Iin2NoFunctionCodeSupport;
            }
            if (data.Length < at + 4)
            {
                return Iin2ParameterError;
            }

            byte group = data[at];
            byte variation = data[at + 1];
            byte qualifier = data[at + 2];
            int point;
            int valueAt;
            switch (qualifier)
            {
                case 0x00:      // start and stop, one octet each
                    if (data.Length < at + 5 || data[at + 3] != data[at + 4])
                    {
                        return Iin2ParameterError;
                    }
                    point = data[at + 3];
                    valueAt = at + 5;
                    break;
                case 0x17:      // count, then a one-octet index before the value
                    if (data.Length < at + 5 || data[at + 3] != 1)
                    {
                        return Iin2ParameterError;
                    }
                    point = data[at + 4];
                    valueAt = at + 5;
                    break;
                case 0x07:      // count, then the value without index: only the device clock
                    if (group != 50 || data[at + 3] != 1)
                    {
                        return Iin2ParameterError;
                    }
                    point = 1;
                    valueAt = at + 4;
                    break;
                default:
                    return Iin2ParameterError;
            }

            // The pressure unit is written to point 0x17 and read from point 13.
            int tablePoint = (group == 30 && point == 0x17 && function != FunctionRead) ? 13 : point;
            if (!table.TryGetValue((group, tablePoint), out object stored))
            {
                return Iin2ObjectUnknown;
            }

            if (function == FunctionRead)
            {
                byte[] octets = Encode(group, variation, group == 50 ? NowMs() + (long)stored : stored);
                if (octets == null)
                {
                    return Iin2ObjectUnknown;
                }
                objects.Add(group);
                objects.Add(group == 110 ? (byte)octets.Length : variation);
                objects.Add(0x00);
                objects.Add((byte)point);
                objects.Add((byte)point);
                objects.AddRange(octets);
                return 0;
            }

            object written = Decode(group, variation, data, valueAt);
            byte[] echo = written == null ? null
                : group == 110 ? Slice(data, valueAt, variation)
                : Encode(group, variation, written);
            if (echo == null)
            {
                return Iin2ObjectUnknown;
            }
            for (int i = at; i < valueAt; i++)
            {
                objects.Add(data[i]);
            }
            objects.AddRange(echo);

            table[(group, tablePoint)] = group == 50 ? (long)written - NowMs() : written;

            if (group == 41 && tablePoint == 0)
            {
                // SaveClose and AbortEdit end the edit: the operation returns to Null.
                double op = (double)written;
                if (op == 2 || op == 3)
                {
                    table[(41, 0)] = 0.0;
                }
            }
            if (group == 41 && tablePoint == 0x11 && (double)written == 1)
            {
                applyAddressing = true;
            }
            return 0;
        }

        /// <summary>
        /// Value octets of an object in the given variation: flag first for g30 var 1, 2, 5, status
        /// octet 0 after for g41. Null for a variation the stand-in does not have.
        /// </summary>
        private static byte[] Encode(byte group, byte variation, object value)
        {
            switch (group)
            {
                case 30:
                    {
                        double v = (double)value;
                        switch (variation)
                        {
                            case 1: return Join(new[] { FlagOnline }, BitConverter.GetBytes(unchecked((int)(long)v)));
                            case 2: return Join(new[] { FlagOnline }, BitConverter.GetBytes(unchecked((short)(long)v)));
                            case 3: return BitConverter.GetBytes(unchecked((int)(long)v));
                            case 4: return BitConverter.GetBytes(unchecked((short)(long)v));
                            case 5: return Join(new[] { FlagOnline }, BitConverter.GetBytes((float)v));
                        }
                        return null;
                    }
                case 41:
                    {
                        double v = (double)value;
                        switch (variation)
                        {
                            case 1: return Join(BitConverter.GetBytes(unchecked((int)(long)v)), new byte[] { 0 });
                            case 2: return Join(BitConverter.GetBytes(unchecked((short)(long)v)), new byte[] { 0 });
                            case 3: return Join(BitConverter.GetBytes((float)v), new byte[] { 0 });
                        }
                        return null;
                    }
                case 110:
                    return Encoding.ASCII.GetBytes((string)value);
                case 50:
                    if (variation == 1)
                    {
                        var octets = new byte[6];
                        Array.Copy(BitConverter.GetBytes((long)value), octets, 6);
                        return octets;
                    }
                    return null;
                case 80:
                    if (variation == 1)
                    {
                        return new byte[] { (byte)((bool)value ? 0x01 : 0x00) };
                    }
                    return null;
            }
            return null;
        }

        /// <summary>
        /// The value written by a request, from its value octets at data[at] (a g30 flag octet
        /// before, or a g41 status octet after, is allowed). Null if the variation is unknown or
        /// the octets are short.
        /// </summary>
        private static object Decode(byte group, byte variation, byte[] data, int at)
        {
            int available = data.Length - at;
            switch (group)
            {
                case 30:
                    {
                        int size = variation == 2 || variation == 4 ? 2 : 4;
                        bool hasFlag = variation == 1 || variation == 2 || variation == 5;
                        if (variation < 1 || variation > 5 || available < size)
                        {
                            return null;
                        }
                        if (hasFlag && available > size)
                        {
                            at++;
                        }
                        switch (variation)
                        {
                            case 1:
                            case 3: return (double)BitConverter.ToInt32(data, at);
                            case 5: return (double)BitConverter.ToSingle(data, at);
                            default: return (double)BitConverter.ToInt16(data, at);
                        }
                    }
                case 41:
                    switch (variation)
                    {
                        case 1: return available < 4 ? null : (object)(double)BitConverter.ToInt32(data, at);
                        case 2: return available < 2 ? null : (object)(double)BitConverter.ToInt16(data, at);
                        case 3: return available < 4 ? null : (object)(double)BitConverter.ToSingle(data, at);
                    }
                    return null;
                case 110:
                    return available < variation ? null : Encoding.ASCII.GetString(data, at, variation).TrimEnd('\0');
                case 50:
                    if (variation != 1 || available < 6)
                    {
                        return null;
                    }
                    var time = new byte[8];
                    Array.Copy(data, at, time, 0, 6);
                    return BitConverter.ToInt64(time, 0);
                case 80:
                    return variation != 1 || available < 1 ? null : (object)((data[at] & 0x01) != 0);
            }
            return null;
        }

        private static byte[] Join(byte[] first, byte[] second)
        {
            var joined = new byte[first.Length + second.Length];
            first.CopyTo(joined, 0);
            second.CopyTo(joined, first.Length);
            return joined;
        }

        private static byte[] Slice(byte[] data, int at, int length)
        {
            var slice = new byte[length];
            Array.Copy(data, at, slice, 0, length);
            return slice;
        }

        private static long NowMs()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}
