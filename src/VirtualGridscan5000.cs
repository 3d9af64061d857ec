/*
 * Simulates a Modbus RTU holding-register device that takes raw request frames and returns raw
 * reply frames. Respond slices and parses the request, and DispatchRequest picks a routine by
 * function code. The read and write routines walk a run of contiguous Fields from the Registers
 * map and call any handler registered for each field's address to fill or consume that field's
 * bytes. Every failure becomes a five-byte exception frame built in one shared buffer. The
 * hydrogen and oil-temperature readings are random walks that advance on read at most once per
 * step interval, and the DNP3 switch register accepts only a write of the key given out by its
 * latest read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static DortaRia.ModbusRTU;

namespace DortaRia
{
    /// <summary>
    /// Per-instance state covers the register map, the two handler maps, the shared exception
    /// buffer, the simulated readings with their step timestamps, and the pending DNP3 key.
    /// </summary>
    public class VirtualGridscan5000 : VirtualDevice
    {
        /// <summary>
        /// Addressable fields
        /// </summary>
        Dictionary<UInt16, Field> Registers = new Dictionary<UInt16, Field>();

        /// <summary>
        /// When a modbus Read Holding request is received, the handler for the
        /// requested address will be called.
        /// </summary>
        Dictionary<UInt16, Action<byte[], int>> ReadHoldingHandlers = new Dictionary<ushort, Action<byte[], int>>();
        /// <summary>
        /// When a modbus Write Holding request is received, the handler for the
        /// requested address will be called.
        /// </summary>
        Dictionary<UInt16, Action<byte[], int>> WriteHoldingHandlers = new Dictionary<ushort, Action<byte[], int>>();


        /// <summary>
        /// Reused for every exception reply: address, function with the high bit set, exception
        /// code, then two CRC bytes. Respond returns this same array, so a later failing call
        /// overwrites the bytes an earlier caller received.
        /// </summary>
        private byte[] exceptionResponseBytes = new byte[5];


        /// <summary>
        /// Slave address written into every reply frame; RH_ModbusAddress reports its value
        /// separately and does not read this field.
        /// </summary>
        private byte mAddress = 0x01;
        private UInt16 mBaudRate = 19200;

        /// <summary>
        /// One generator shared by both random walks; RH_EnableDnp3 creates its own instead.
        /// </summary>
        System.Random SHARED_RAND = new Random();

        /// <summary>
        /// Key given out by the most recent read of the DNP3 switch register. WH_EnableDnp3 accepts
        /// only a write of this exact value, and it is 0 until the first read.
        /// </summary>
        private ushort mCurrentDnp3Key = 0;

        /// <summary>
        /// The hydrogen walk is pulled toward this target, moves by up to
        /// CURRENT_HYDROGEN_PPM_VARIANCE per step, and takes at most one step every
        /// HYDROGEN_PPM_STEP_TIME milliseconds.
        /// </summary>
        const double TARGET_HYDROGEN_PPM = 3000;
        const double TARGET_HYDROGEN_PPM_RANGE = 150;
        const double CURRENT_HYDROGEN_PPM_VARIANCE = 6;
        const double HYDROGEN_PPM_STEP_TIME = 2000;

        /// <summary>
        /// Current simulated value, kept fractional between steps; only its truncated integer part
        /// is reported.
        /// </summary>
        double lastHydrogenPPM = TARGET_HYDROGEN_PPM;
        /// <summary>
        /// Starts at 0, so the first read always takes a step.
        /// </summary>
        double t_lastHydrogenPPM = 0;


        /// <summary>
        /// The oil-temperature walk, in degrees, uses the same scheme as hydrogen with a 0.5 step
        /// and a 5000 ms interval.
        /// </summary>
        const double TARGET_OIL_TEMP = 32;
        const double TARGET_OIL_TEMP_RANGE = 30;
        const double CURRENT_OIL_TEMP_VARIANCE = 0.5;
        const double OIL_TEMP_STEP_TIME = 5000;

        double lastOilTemp = TARGET_OIL_TEMP;
        double t_lastOilTemp = 0;





        /// <summary>
        /// Unix epoch in UTC, the zero point for CurrentMs.
        /// </summary>
        DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// Fills the field map first, then the read handlers, then the write handlers. Handlers are
        /// keyed by field address, and MatchRegister rejects an address before any handler lookup,
        /// so a handler is reachable only when its field is also in Registers.
        /// </summary>
        public VirtualGridscan5000()
        {
            InitRegisters();
            InitReadHoldingHandlers();
            InitWriteHoldingHandlers();
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a duplicate key, so two fields sharing an
        /// address make construction fail.
        /// </summary>
        private void AddField(Field field)
        {
            this.Registers.Add(field.Address, field);
        }

        /// <summary>
        /// Every field added here can be addressed. If its Read or Write flag allows the access, a
        /// field without a read handler reads back as zeros, and one without a write handler
        /// accepts writes and ignores the bytes.
        /// </summary>
        private void InitRegisters()
        {
            this.AddField(Series5000ModbusDevice.F_HydrogenPpm);
            this.AddField(Series5000ModbusDevice.F_PcbTemperature);
            this.AddField(Series5000ModbusDevice.F_OilTemperature);
            this.AddField(Series5000ModbusDevice.F_H2DailyRateOfChange);
            this.AddField(Series5000ModbusDevice.F_H2WeeklyRateOfChange);
            this.AddField(Series5000ModbusDevice.F_H2MonthlyRateOfChange);
            this.AddField(Series5000ModbusDevice.F_ModelNumber);
            this.AddField(Series5000ModbusDevice.F_SerialNumber);
            this.AddField(Series5000ModbusDevice.F_SensorSerialNumber);
            this.AddField(Series5000ModbusDevice.F_SensorBoardSerialNumber);
            this.AddField(Series5000ModbusDevice.F_ManufactureDate);
            this.AddField(Series5000ModbusDevice.F_FactoryCalibrationDate);
            this.AddField(Series5000ModbusDevice.F_DgaCalibrationDate);
            this.AddField(Series5000ModbusDevice.F_FirmwareRevision);
            this.AddField(Series5000ModbusDevice.F_Status);
            this.AddField(Series5000ModbusDevice.F_ErrorStatus);
            this.AddField(Series5000ModbusDevice.F_CustomOilOperation);
            this.AddField(Series5000ModbusDevice.F_CustomOilName);
            this.AddField(Series5000ModbusDevice.F_OstwaldSlopeM);
            this.AddField(Series5000ModbusDevice.F_OstwaldOffsetB);
            this.AddField(Series5000ModbusDevice.F_ModbusAddress);
            this.AddField(Series5000ModbusDevice.F_OperatingMode);
            this.AddField(Series5000ModbusDevice.F_SelectedOilType);
            this.AddField(Series5000ModbusDevice.F_ParityStopBits);
            this.AddField(Series5000ModbusDevice.F_BaudRate);
            this.AddField(Series5000ModbusDevice.F_DeviceTime);
            this.AddField(Series5000ModbusDevice.F_Owner);
            this.AddField(Series5000ModbusDevice.F_Substation);
            this.AddField(Series5000ModbusDevice.F_Transformer);
            this.AddField(Series5000ModbusDevice.F_SwitchProtocol_Dnp3);
        }

        /// <summary>
        /// Maps field addresses to read handlers. Each handler writes that field's bytes,
        /// big-endian, into the payload at the byte offset it is given.
        /// </summary>
        private void InitReadHoldingHandlers()
        {
            this.ReadHoldingHandlers.Add(Series5000ModbusDevice.F_HydrogenPpm.Address, RH_HydrogenPPM);
            this.ReadHoldingHandlers.Add(Series5000ModbusDevice.F_PcbTemperature.Address, RH_PcbTemperature);
            this.ReadHoldingHandlers.Add(Series5000ModbusDevice.F_OilTemperature.Address, RH_OilTemperature);
            this.ReadHoldingHandlers.Add(Series5000ModbusDevice.F_ModelNumber.Address, RH_Model);
            this.ReadHoldingHandlers.Add(Series5000ModbusDevice.F_Status.Address, RH_Status);
            this.ReadHoldingHandlers.Add(Series5000ModbusDevice.F_ErrorStatus.Address, RH_ErrorStatus);
            this.ReadHoldingHandlers.Add(Series5000ModbusDevice.F_ModbusAddress.Address, RH_ModbusAddress);
            this.ReadHoldingHandlers.Add(Series5000ModbusDevice.F_BaudRate.Address, RH_BaudRate);
            this.ReadHoldingHandlers.Add(Series5000ModbusDevice.F_FirmwareRevision.Address, RH_FirmwareRevision);
            this.ReadHoldingHandlers.Add(Series5000ModbusDevice.F_DeviceTime.Address, RH_SystemTime);
            this.ReadHoldingHandlers.Add(Series5000ModbusDevice.F_Owner.Address, RH_Owner);
            this.ReadHoldingHandlers.Add(Series5000ModbusDevice.F_Transformer.Address, RH_Transformer);
            this.ReadHoldingHandlers.Add(Series5000ModbusDevice.F_Substation.Address, RH_Substation);
            this.ReadHoldingHandlers.Add(Series5000ModbusDevice.F_SwitchProtocol_Dnp3.Address, RH_EnableDnp3);
        }

        /// <summary>
        /// Only these two fields react to writes, and WH_SystemTime only logs.
        /// </summary>
        private void InitWriteHoldingHandlers()
        {
            this.WriteHoldingHandlers.Add(Series5000ModbusDevice.F_SwitchProtocol_Dnp3.Address, WH_EnableDnp3);
            this.WriteHoldingHandlers.Add(Series5000ModbusDevice.F_DeviceTime.Address, WH_SystemTime);
        }










        /// <summary>
        /// Builds a Modbus exception reply. The function code is 0x80 or-ed with the request's
        /// function. The CRC covers the first three bytes and is stored low byte first.
        /// </summary>
        private void GenerateExceptionResponse(Exception e, byte function)
        {
            this.exceptionResponseBytes[0] = this.mAddress;
            // Example: a rejected read-holding request (function 0x03) gets function byte 0x83.
            this.exceptionResponseBytes[1] = (byte)(0x80 | function);

            if (e is IllegalModbusFunctionException)
            {
                this.exceptionResponseBytes[2] = 0x01;
            }
            else if (e is IllegalModbusDataAddressException)
            {
                this.exceptionResponseBytes[2] = 0x02;
            }
            else if (e is IllegalModbusDataValueException)
            {
                this.exceptionResponseBytes[2] = 0x03;
            }
            else
            {
                this.exceptionResponseBytes[2] = 0x04; // any other exception -> "Slave device failure" modbus exception code
            }



            // The CRC of bytes 0 to 2 goes into bytes 3 and 4.
            Array.Copy(ModbusRTU.UInt16ToLoHiBytes(ModbusRTU.CRC(this.exceptionResponseBytes, 3)), 0, this.exceptionResponseBytes, 3, 2);
        }

        /// <summary>
        /// An unknown address becomes exception code 0x02. The multi-register walks also use this
        /// to require that the next field starts exactly where the previous one ends.
        /// </summary>
        private Field MatchRegister(UInt16 address)
        {
            if (!this.Registers.ContainsKey(address))
            {
                throw new IllegalModbusDataAddressException();
            }

            return this.Registers[address];

        }

        private UInt16 NextRegisterAddress(UInt16 address)
        {
            return 0;
        }


        /// <summary>
        /// Any failure, including a request that cannot be parsed, returns the exception reply
        /// instead of throwing to the caller. Only the length bytes from offset are parsed.
        /// </summary>
        public override byte[] Respond(byte[] requestBytes, int offset, int length)
        {
            // The outer try catches every other failure and reports it as code 0x04. That includes
            // a slice outside the buffer, a parse failure, and any error thrown by a handler, such
            // as an index past the end of the payload.
            try
            {
                // Copies only this request's bytes, so requestBytes[1] in the catch blocks is this
                // request's function byte and not a byte of the surrounding buffer. If the slice
                // itself throws, the assignment never happens and the catch still sees the
                // original array.
                requestBytes = new ArraySegment<byte>(requestBytes, offset, length).ToArray();
                Request request = Request.FromByteArray(requestBytes);

                try
                {
                    // DispatchRequest throws IllegalModbusFunctionException for a function it does
                    // not handle, which is reported as exception code 0x01.
                    return this.DispatchRequest(request).ToByteArray();
                }
                catch (IllegalModbusFunctionException e)
                {
                    // These three catch blocks produce exception codes 0x01, 0x02 and 0x03.
                    this.GenerateExceptionResponse(e, requestBytes[1]);
                }
                catch (IllegalModbusDataAddressException a)
                {
                    this.GenerateExceptionResponse(a, requestBytes[1]);
                }
                catch (IllegalModbusDataValueException v)
                {
                    this.GenerateExceptionResponse(v, requestBytes[1]);
                }
            }
            catch (Exception e)
            {
                // A request too short to hold a function is answered as a read-holding one.
                this.GenerateExceptionResponse(e, requestBytes.Length > 1 ? requestBytes[1] : (byte)EFunctionType.READ_HOLDING_REGISTER);
            }

            // Reached only after a catch block has filled the buffer.
            return this.exceptionResponseBytes;
        }

        /// <summary>
        /// Only read holding, write single and write multiple are handled; any other function
        /// throws and is reported as code 0x01.
        /// </summary>
        private Response DispatchRequest(Request request)
        {
            if(request.RequestType() == EFunctionType.READ_HOLDING_REGISTER)
            {
                return this.RespondToReadHoldingRegister(request);
            }

            if(request.RequestType() == EFunctionType.WRITE_SINGLE_REGISTER)
            {
                return this.RespondToWriteSingleRegister(request);
            }

            if(request.RequestType() == EFunctionType.WRITE_MULTIPLE_REGISTERS)
            {
                return this.RespondToWriteMultipleRegisters(request);
            }
            throw new IllegalModbusFunctionException();
        }

        /// <summary>
        /// Reads the requested count of registers by visiting consecutive fields from the start
        /// address and letting each field's handler write its bytes. Example: a field of Length 2
        /// read with count 2 gives a 4-byte payload; the handler writes bytes 0 to 3, at becomes 2,
        /// and 4 &gt;= 4 ends the loop after one field.
        /// </summary>
        private Response RespondToReadHoldingRegister(Request request)
        {
            Field field = this.MatchRegister(request.RegisterAddress());

            // Two bytes per requested register. A new array starts zero-filled, which is why
            // fields without a read handler read back as zeros.
            byte[] rdPayload = new byte[(byte)(request.RegisterCount() * 2)];

            // Counts the registers already covered, so at * 2 is the byte offset for the next
            // handler.
            int at = 0;

            while (true)
            {
                // A field that cannot be read anywhere in the run rejects the whole request with
                // code 0x01, not only when it is the first field.
                if (!field.Read)
                {
                    throw new IllegalModbusFunctionException();
                }

                if (this.ReadHoldingHandlers.ContainsKey(field.Address))
                {
                    this.ReadHoldingHandlers[field.Address](rdPayload, at * 2);
                }

                at += field.Length();

                // The loop ends once the covered registers reach the requested count, even if the
                // last field ends past it.
                if ((at * 2) >= rdPayload.Length)
                {
                    break;
                }

                int nextAddr = field.Address + field.Length();

                // The next field must start exactly at address + Length; a gap in the map ends the
                // read with code 0x02.
                field = this.MatchRegister((UInt16)nextAddr);
            }

            return Response.ReadHoldingResponse(this.mAddress, (byte)rdPayload.Length, rdPayload);
        }

        /// <summary>
        /// Checks only the field at the requested address. Its handler receives the request payload
        /// from offset 0, and the reply echoes the address and payload.
        /// </summary>
        private Response RespondToWriteSingleRegister(Request request)
        {
            Field field = this.MatchRegister(request.RegisterAddress());
            if (!field.Write)
            {
                throw new IllegalModbusFunctionException();
            }

            if (this.WriteHoldingHandlers.ContainsKey(field.Address))
            {
                this.WriteHoldingHandlers[field.Address](request.Payload(), 0);
            }

            return Response.WriteSingleResponse(this.mAddress, request.RegisterAddress(), request.Payload());
        }

        /// <summary>
        /// Walks fields the same way as the read path, but over the request payload: each handler
        /// gets the payload and byte offset at * 2, and the walk ends when the covered registers
        /// reach the payload length. Handlers run as the walk goes, so a later failure (a field
        /// that cannot be written, a gap, a wrong DNP3 key) comes after earlier handlers have
        /// already acted.
        /// </summary>
        private Response RespondToWriteMultipleRegisters(Request request)
        {
            Field field = this.MatchRegister(request.RegisterAddress());

            int at = 0;

            while (true)
            {
                if (!field.Write)
                {
                    throw new IllegalModbusFunctionException();
                }

                if (this.WriteHoldingHandlers.ContainsKey(field.Address))
                {
                    this.WriteHoldingHandlers[field.Address](request.Payload(), at * 2);
                }

                at += field.Length();
                if ((at * 2) >= request.Payload().Length)
                {
                    break;
                }

                int nextAddr = field.Address + field.Length();

                field = this.MatchRegister((UInt16)nextAddr);
            }


            // The reply echoes the start address and the count from the request, not the number of
            // registers actually walked.
            return Response.WriteMultipleResponse(this.mAddress, request.RegisterAddress(), request.RegisterCount());
        }





        /// <summary>
        /// Writes the hydrogen reading as two registers, high word first.
        /// </summary>
        private void RH_HydrogenPPM(byte[] target, int offset)
        {
            double currentMs = CurrentMs();

            // Steps only when more than 2000 ms have passed since the last step; reads in between
            // return the same value.
            if ( (currentMs - t_lastHydrogenPPM) > HYDROGEN_PPM_STEP_TIME)
            {
                double deviation = this.lastHydrogenPPM - TARGET_HYDROGEN_PPM;
                // With d as the deviation, factor = 1 - 1/(1 + d²/1500), which is 0 at the target
                // and rises toward 1 further away. Example: d = 150 gives 22500/1500 = 15, 1/16 =
                // 0.0625, so factor = 0.9375.
                double factor = 1 - (1 / (1 + ((deviation*deviation) / (2*TARGET_HYDROGEN_PPM/4))));

                // Negated above the target so that, after remapping, the bias points back toward
                // it.
                if(deviation > 0)
                {
                    factor *= -1;
                }
                
                // Remaps to the range 0 to 1: the target gives 0.5, and d = +150 gives -0.9375 *
                // 0.5 + 0.5 = 0.03125.
                factor = (factor * 0.5) + 0.5;

                // The step is factor * 6 - U * 6, with U in [0, 1). At the target it is 3 - U * 6,
                // between -3 and 3 with mean 0. At d = +150 it is 0.1875 - U * 6, with mean about
                // -2.8, which pulls the value back down.
                this.lastHydrogenPPM += (factor * CURRENT_HYDROGEN_PPM_VARIANCE) - (SHARED_RAND.NextDouble() * CURRENT_HYDROGEN_PPM_VARIANCE);

                // Keeps the value between 0 and 20000000.
                if (this.lastHydrogenPPM >= 20000000)
                {
                    this.lastHydrogenPPM = 20000000;
                }
                else if (this.lastHydrogenPPM < 0)
                {
                    this.lastHydrogenPPM = 0;
                }

                // The timestamp is read again after the step rather than reusing currentMs.
                this.t_lastHydrogenPPM = CurrentMs();
            }

            // The cast drops the fraction, so 3002.7 is reported as 3002.
            Array.Copy(ModbusRTU.UInt32ToHiLoWords((UInt32)this.lastHydrogenPPM), 0, target, offset, 4);
        }



        /// <summary>
        /// Writes the oil temperature as one register.
        /// </summary>
        private void RH_OilTemperature(byte[] target, int offset)
        {
            double currentMs = CurrentMs();

            if ((currentMs - t_lastOilTemp) > OIL_TEMP_STEP_TIME)
            {
                double deviation = this.lastOilTemp - TARGET_OIL_TEMP;
                // Same curve with divisor 300: d = 30 gives 900/300 = 3, so factor = 1 - 1/4 =
                // 0.75.
                double factor = 1 - (1 / (1 + ((deviation * deviation) / (1.5 * 200))));

                if (deviation > 0)
                {
                    factor *= -1;
                }

                factor = (factor * 0.5) + 0.5;

                // Clamps to -100 to 200 the value from before this step, so the step below can
                // move it slightly past either bound until the next step.
                if(lastOilTemp >= 200)
                {
                    lastOilTemp = 200;
                }
                else if(lastOilTemp < -100)
                {
                    lastOilTemp = -100;
                }

                // Subtracts (1 - factor) * 0.5 - U * 0.5. At the target, factor 0.5 gives a change
                // between -0.25 and 0.25. At d = +30 the remapped factor is 0.125, so the change
                // is -0.4375 + U * 0.5, between -0.4375 and 0.0625, which drifts the value down.
                this.lastOilTemp -= ((1 - factor) * CURRENT_OIL_TEMP_VARIANCE) - (SHARED_RAND.NextDouble() * CURRENT_OIL_TEMP_VARIANCE);
                
                this.t_lastOilTemp = CurrentMs();
            }



            // Encoded as (t + 100) * 100 so that hundredths of a degree fit an unsigned word: 32
            // gives 13200, -100 gives 0 and 200 gives 30000.
            var valU16 = (ushort)((lastOilTemp + 100) * 100);

            Array.Copy(ModbusRTU.UInt16ToHiLoBytes(valU16), 0, target, offset, 2);
        }


        /// <summary>
        /// Fixed value 10000, big-endian.
        /// </summary>
        private void RH_PcbTemperature(byte[] target, int offset)
        {
            Array.Copy(ModbusRTU.UInt16ToHiLoBytes(10000), 0, target, offset, 2);
        }

        /// <summary>
        /// Fixed two bytes; no simulated state changes them.
        /// </summary>
        private void RH_Status(byte[] target, int offset)
        {
            target[offset + 0] = 0xd0;
            target[offset + 1] = 0x08;
        }

        /// <summary>
        /// Fixed four bytes, covering two registers.
        /// </summary>
        private void RH_ErrorStatus(byte[] target, int offset)
        {
            target[offset + 0] = 0xe0;
            target[offset + 1] = 0x00;
            target[offset + 2] = 0x01;
            target[offset + 3] = 0x00;
        }

        /// <summary>
        /// Always reports 3, whatever mBaudRate holds.
        /// </summary>
        private void RH_BaudRate(byte[] target, int offset)
        {
            target[offset + 0] = 0x00;
            target[offset + 1] = 0x03;
        }

        /// <summary>
        /// Always reports 1; it does not read mAddress.
        /// </summary>
        private void RH_ModbusAddress(byte[] target, int offset)
        {
            target[offset + 0] = 0x00;
            target[offset + 1] = 0x01;
        }

        /// <summary>
        /// Eight bytes, four registers, built from local time rather than UTC.
        /// </summary>
        private void RH_SystemTime(byte[] target, int offset)
        {
            Array.Copy(new Series5000.DeviceDateTime(DateTime.Now).ToBytes(), 0, target, offset, 8);
        }

        /// <summary>
        /// Fixed eight bytes ending in a zero byte; RH_Substation and RH_Transformer write the same
        /// bytes.
        /// </summary>
        private void RH_Model(byte[] target, int offset)
        {
            target[offset + 0] = 0x56;
            target[offset + 1] = 0x69;
            target[offset + 2] = 0x72;
            target[offset + 3] = 0x74;
            target[offset + 4] = 0x75;
            target[offset + 5] = 0x61;
            target[offset + 6] = 0x6C;
            target[offset + 7] = 0x00;
        }

        /// <summary>
        /// Fixed twelve bytes ending in a zero byte.
        /// </summary>
        private void RH_Owner(byte[] target, int offset)
        {
            target[offset + 0] = 0x44;
            target[offset + 1] = 0x65;
            target[offset + 2] = 0x6D;
            target[offset + 3] = 0x6F;
            target[offset + 4] = 0x20;
            target[offset + 5] = 0x44;
            target[offset + 6] = 0x65;
            target[offset + 7] = 0x76;
            target[offset + 8] = 0x69;
            target[offset + 9] = 0x63;
            target[offset + 10] = 0x65;
            target[offset + 11] = 0;
        }


        private void RH_Substation(byte[] target, int offset)
        {
            target[offset + 0] = 0x56;
            target[offset + 1] = 0x69;
            target[offset + 2] = 0x72;
            target[offset + 3] = 0x74;
            target[offset + 4] = 0x75;
            target[offset + 5] = 0x61;
            target[offset + 6] = 0x6C;
            target[offset + 7] = 0x00;
        }

        private void RH_Transformer(byte[] target, int offset)
        {
            target[offset + 0] = 0x56;
            target[offset + 1] = 0x69;
            target[offset + 2] = 0x72;
            target[offset + 3] = 0x74;
            target[offset + 4] = 0x75;
            target[offset + 5] = 0x61;
            target[offset + 6] = 0x6C;
            target[offset + 7] = 0x00;
        }

        /// <summary>
        /// Fixed thirteen bytes ending in a zero byte.
        /// </summary>
        private void RH_FirmwareRevision(byte[] target, int offset)
        {
            target[offset + 0] = 0x56;
            target[offset + 1] = 0x69;
            target[offset + 2] = 0x72;
            target[offset + 3] = 0x74;
            target[offset + 4] = 0x75;
            target[offset + 5] = 0x61;
            target[offset + 6] = 0x6C;
            target[offset + 7] = 0x20;
            target[offset + 8] = 0x76;
            target[offset + 9] = 0x30;
            target[offset + 10] = 0x2E;
            target[offset + 11] = 0x31;
            target[offset + 12] = 0x00;
        }

        /// <summary>
        /// Every read issues a new key and forgets the previous one, so a client must write back
        /// the value from its latest read.
        /// </summary>
        private void RH_EnableDnp3(byte[] target, int offset)
        {
            // The upper bound of Next is exclusive, so keys run from 0 to 0x7FFE. A new Random is
            // created on each read instead of using SHARED_RAND.
            this.mCurrentDnp3Key = (UInt16)new Random().Next(0, 0x7FFF);
            var key = ModbusRTU.UInt16ToHiLoBytes(this.mCurrentDnp3Key);
            target[offset + 0] = key[0];
            target[offset + 1] = key[1];
        }

        /// <summary>
        /// Ignores the written bytes and only logs.
        /// </summary>
        private void WH_SystemTime(byte[] source, int offset)
        {
            Console.WriteLine("Set system time to current");
        }

        /// <summary>
        /// Compares the big-endian word at offset with the pending key, and a mismatch is reported
        /// as code 0x03. A match does not clear the key, so the same value keeps being accepted
        /// until the next read.
        /// </summary>
        private void WH_EnableDnp3(byte[] source, int offset)
        {
            if(this.mCurrentDnp3Key != ModbusRTU.HiLoBytesToUInt16(source, offset))
            {
                throw new IllegalModbusDataValueException();
            }

            Console.WriteLine("Virtual device is entering DNP3 Mode");
        }


        /// <summary>
        /// Milliseconds since the Unix epoch; used only to time the random-walk steps.
        /// </summary>
        private double CurrentMs()
        {
            return DateTime.Now.ToUniversalTime().Subtract(this.EPOCH).TotalMilliseconds;
        }
    }
}
