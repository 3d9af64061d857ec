/*
 * Helpers for a WinForms front end and its logs. The RenderModbusVal overloads put a Modbus
 * response's data into a TextBox, NumericUpDown, ComboBox or DateTimePicker, using either a
 * converter from the caller or the field's declared type. WriteZippedEncryptedStruct stores a
 * struct as AES-encrypted JSON in a zip archive together with its IV, and
 * TryReadZippedEncryptedStruct reads it back, returning null on any failure. The remaining methods
 * append CSV rows with a header on first creation, escape CSV cells, and format dates and byte
 * arrays as text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Windows.Forms;
using static DortaRia.ModbusRTU;

namespace DortaRia
{
    public static class Utilities
    {
        /// <summary>
        /// Checks in order: a null response clears the box, a processor overrides everything else,
        /// and otherwise the field type picks the decoder. A type not listed leaves the control
        /// unchanged because renderAction stays null.
        /// </summary>
        public static void RenderModbusVal(Response response, Field registerInfo, TextBox control, Func<byte[], string> processor = null)
        {
            Action renderAction = null;

            if (response == null)
            {
                renderAction = () =>
                {
                    control.Text = string.Empty;
                };
            }
            else if (processor != null)
            {
                renderAction = () =>
                {
                    control.Text = processor(response.getData());
                };
            }
            else
            {
                // These are separate ifs, but a field reports one type, so at most one of them
                // sets renderAction.
                if (registerInfo.GetFieldType() == typeof(string))
                {
                    renderAction = () =>
                    {
                        control.Text = RegisterBytesToString(response.getData());
                    };
                }

                if (registerInfo.GetFieldType() == typeof(ushort))
                {
                    renderAction = () =>
                    {
                        // A ushort is decoded from the first two bytes, high byte first; a uint is
                        // decoded from two words, high word first.
                        ushort hiLo = HiLoBytesToUInt16(response.getData(), 0);
                        control.Text = string.Empty + hiLo;
                    };
                }

                if(registerInfo.GetFieldType() == typeof(Series5000.DeviceDate))
                {
                    renderAction = () =>
                    {
                        var currentVal = new Series5000.DeviceDate(response.getData(), 0);

                        control.Text = currentVal.ToString();
                    };
                }

                if( registerInfo.GetFieldType() == typeof(uint))
                {
                    renderAction = () =>
                    {
                        uint hiLo = HiLoWordsToUInt32(response.getData(), 0);
                        control.Text = string.Empty + hiLo;
                    };
                }

            }
            // The null-conditional call skips the update when no branch matched.
            renderAction?.Invoke();
        }



        /// <summary>
        /// Same order as the TextBox overload; without a processor only ushort and uint fields
        /// decode. Setting Value outside the control's Minimum to Maximum throws
        /// ArgumentOutOfRangeException, which is not caught here. A null response sets Text to
        /// empty but leaves Value alone.
        /// </summary>
        public static void RenderModbusVal(Response response, Field registerInfo, NumericUpDown control, Func<byte[], long> processor = null)
        {
            Action renderAction = null;

            if (response == null)
            {
                renderAction = () =>
                {
                    control.Text = string.Empty;
                };
            }
            else if (processor != null)
            {
                renderAction = () =>
                {
                    control.Value = processor(response.getData());
                };
            }
            else
            {

                if (registerInfo.GetFieldType() == typeof(ushort))
                {
                    renderAction = () =>
                    {
                        ushort hiLo = HiLoBytesToUInt16(response.getData(), 0);
                        control.Value = hiLo;
                    };
                }

                if (registerInfo.GetFieldType() == typeof(uint))
                {
                    renderAction = () =>
                    {
                        uint hiLo = HiLoWordsToUInt32(response.getData(), 0);
                        control.Value = hiLo;
                    };
                }
            }
            renderAction?.Invoke();
        }


        /// <summary>
        /// The decoded number is used as a position in Items; an index outside the list throws
        /// ArgumentOutOfRangeException, which is not caught here.
        /// </summary>
        public static void RenderModbusVal(Response response, Field registerInfo, ComboBox control, Func<byte[], int> processor = null)
        {
            Action renderAction = null;

            if (response == null)
            {
                renderAction = () =>
                {
                    control.Text = string.Empty;
                };
            }
            else if (processor != null)
            {
                renderAction = () =>
                {
                    control.SelectedIndex = processor(response.getData());
                };
            }
            else
            {

                if (registerInfo.GetFieldType() == typeof(ushort))
                {
                    renderAction = () =>
                    {
                        ushort hiLo = HiLoBytesToUInt16(response.getData(), 0);
                        control.SelectedIndex = hiLo;
                    };
                }

                if (registerInfo.GetFieldType() == typeof(uint))
                {
                    renderAction = () =>
                    {
                        uint hiLo = HiLoWordsToUInt32(response.getData(), 0);
                        control.SelectedIndex = (int)hiLo;
                    };
                }
            }
            renderAction?.Invoke();
        }


        /// <summary>
        /// Without a processor only DeviceDate fields decode. A decode failure, or a date outside
        /// the picker's MinDate to MaxDate range, is caught and logged with a hex dump, and the
        /// picker keeps its old value. Errors thrown by a processor are not caught.
        /// </summary>
        public static void RenderModbusVal(Response response, Field registerInfo, DateTimePicker control, Func<byte[], DateTime> processor = null)
        {
            Action renderAction = null;

            if (response == null)
            {
                renderAction = () =>
                {
                    control.Text = string.Empty;
                };
            }
            else if (processor != null)
            {
                renderAction = () =>
                {
                    control.Value = processor(response.getData());
                };
            }
            else
            {

                if (registerInfo.GetFieldType() == typeof(Series5000.DeviceDate))
                {
                    renderAction = () =>
                    {
                        try
                        {
                            var deviceDate = new Series5000.DeviceDate(response.getData(), 0);
                            control.Value = deviceDate.ToDateTime();
                        }
                        catch(Exception e)
                        {
                            Console.WriteLine("ERR RenderModbusVal(DateTimePicker ...) was given data that was not admissable:");
                            Console.WriteLine("        " + Utilities.ByteArrayToString(response.getData(), false));
                        }
                    };
                }
            }
            renderAction?.Invoke();
        }







        /// <summary>
        /// Serializes to JSON, encrypts, encodes as base64, zips two entries, and copies the
        /// archive to fileStream at its current position. The key is the UTF-8 bytes of
        /// symmetricKey, so it must be 16, 24 or 32 bytes long or Aes throws; the cipher mode is
        /// the Aes default, CBC.
        /// </summary>
        public static void WriteZippedEncryptedStruct<T>(FileStream fileStream, string structName, string structExtension, T obj, string symmetricKey) where T : struct
        {
            string serializedObj  = JsonSerializer.Serialize(obj);

            string target = string.Empty;

            var iv = new byte[16];
            // A new random 16-byte IV, one AES block, is made on every call, so the same struct
            // encrypts differently each time; the IV is stored beside the ciphertext.
            RandomNumberGenerator.Create().GetBytes(iv);

            using (Aes AES = Aes.Create())
            {
                AES.Key = Encoding.UTF8.GetBytes(symmetricKey);
                AES.IV = iv;
                AES.Padding = PaddingMode.PKCS7;
                var encryptor = AES.CreateEncryptor();

                using (var ms = new MemoryStream())
                {
                    using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                    {
                        // Disposing the writer closes the CryptoStream, which writes the final
                        // padded block. That is why ms.ToArray() runs after this block and not
                        // inside it.
                        using (var sw = new StreamWriter(cs))
                        {
                            sw.Write(serializedObj);
                            sw.Flush();
                        }
                        target = Convert.ToBase64String(ms.ToArray());
                    }
                }
            }

            using (var ms = new MemoryStream())
            {
                // leaveOpen true keeps ms usable after the archive is disposed. Disposing the
                // archive writes its central directory, so the copy must come after this block.
                using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                {
                    // Named structName.structExtension; TryReadZippedEncryptedStruct must be given
                    // that full name.
                    var entry = zip.CreateEntry(structName + "." + structExtension);
                    using (var zipStream = entry.Open())
                    using (var sw = new StreamWriter(zipStream))
                    {
                        sw.Write(target);
                        sw.Flush();
                    }

                    var nonceEntry = zip.CreateEntry("iv");
                    using (var nonceStream = nonceEntry.Open())
                    using (var sw = new StreamWriter(nonceStream))
                    {
                        sw.Write(Convert.ToBase64String(iv));
                        sw.Flush();
                    }
                }

                // Rewinds, because building the archive left the position at the end.
                ms.Seek(0, SeekOrigin.Begin);
                ms.CopyTo(fileStream);
            }
        }

        /// <summary>
        /// Returns null when either entry is missing, or on any exception while reading, decrypting
        /// or deserializing. Entries are matched by entry.Name, the file name without any folder
        /// path. The archive is created without leaveOpen, so disposing it also closes fileStream.
        /// </summary>
        public static T? TryReadZippedEncryptedStruct<T>(FileStream fileStream, string structEntryName, string symmetricKey) where T : struct
        {
            try
            {
                using (var zip = new ZipArchive(fileStream, ZipArchiveMode.Read))
                {
                    ZipArchiveEntry structZipEntry = null, nonceZipEntry = null;
                    foreach (var entry in zip.Entries)
                    {
                        if (entry.Name == structEntryName)
                        {
                            structZipEntry = entry;
                        }

                        if (entry.Name == "iv")
                        {
                            nonceZipEntry = entry;
                        }
                    }

                    // Both the ciphertext entry and the IV entry are required.
                    if (structZipEntry == null || nonceZipEntry == null)
                    {
                        return null;
                    }

                    byte[] iv;
                    using (var nonceStream = nonceZipEntry.Open())
                    using (var sr = new StreamReader(nonceStream))
                    {
                        var base64Nonce = sr.ReadToEnd();
                        Console.WriteLine("iv: " + base64Nonce );
                        iv = Convert.FromBase64String(base64Nonce);
                    }

                    using (var structStream = structZipEntry.Open())
                    using (var sr = new StreamReader(structStream))
                    {
                        var base64EncryptedStruct = sr.ReadToEnd();

                        Console.WriteLine("Encrypted zip content: " + base64EncryptedStruct);

                        string decryptedSerializedObj = string.Empty;

                        using (Aes AES = Aes.Create())
                        {
                            AES.Key = Encoding.UTF8.GetBytes(symmetricKey);
                            AES.IV = iv;
                            AES.Padding = PaddingMode.PKCS7;
                            var cryptoTransform = AES.CreateDecryptor();

                            using (var ms = new MemoryStream(Convert.FromBase64String(base64EncryptedStruct)))
                            {
                                using (var cs = new CryptoStream(ms, cryptoTransform, CryptoStreamMode.Read))

                                using (var decryptedReader = new StreamReader(cs))
                                {
                                    // ReadToEnd drives the decryption. A wrong key or IV usually
                                    // fails the PKCS7 padding check or yields text that is not
                                    // valid JSON; either error is swallowed here and the method
                                    // falls through to return null.
                                    try
                                    {
                                        decryptedSerializedObj = decryptedReader.ReadToEnd();
                                        Console.WriteLine("Decrypted zip content: " + decryptedSerializedObj);
                                        return JsonSerializer.Deserialize<T>(decryptedSerializedObj);
                                    }
                                    catch (Exception e)
                                    {
                                        
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception e)
            {
                // Failures outside the inner try, such as a bad archive, bad base64 or a key of
                // the wrong length, end up here; only the message is printed.
                Console.Error.WriteLine(e.Message);
            }
            return null;
        }







        /// <summary>
        /// Appends one row, first writing a header from columnOrder when the file did not exist.
        /// Cells follow columnOrder: keys in vals that are not listed are ignored, and missing keys
        /// leave an empty cell. Example: columns a, b, c with only a = x and c = z gives x,,z.
        /// </summary>
        public static void WriteCsvLine(string targetLog, Dictionary<string, string> vals, List<string> columnOrder)
        {

            bool isNew = true;
            // OpenOrCreate for a new file and Append for an existing one. An existing header is
            // not checked against columnOrder.
            FileMode fileMode = FileMode.OpenOrCreate;
            if (File.Exists(targetLog))
            {
                isNew = false;
                fileMode = FileMode.Append;
            }

            using (FileStream fileStream = File.Open(targetLog, fileMode))
            using (StreamWriter sw = new StreamWriter(fileStream))
            {
                // Write the csv col header:
                if (isNew)
                {
                    string csvHeaderString = string.Empty;
                    foreach (var cname in columnOrder)
                    {
                        // Header names are joined with commas as given, without ProcessCsvString.
                        if (csvHeaderString != string.Empty) csvHeaderString += ",";
                        csvHeaderString += cname;
                    }
                    sw.WriteLine(csvHeaderString);
                }


                // Write the csv line
                string csvString = string.Empty;
                for (int i = 0; i < columnOrder.Count; ++i)
                {
                    var key = columnOrder[i];
                    // Every column after the first gets a leading comma whether or not it has a
                    // value, so each row has columnOrder.Count - 1 separators besides any commas
                    // inside quoted values.
                    if (vals.ContainsKey(key))
                    {
                        if (i > 0) csvString += ",";
                        csvString += ProcessCsvString(vals[key]);
                    }
                    else
                    {
                        if (i > 0) csvString += ",";
                    }
                }

                sw.WriteLine(csvString);
                sw.Flush();
            }
        }

        /// <summary>
        /// Trims the value, strips CR and LF, and wraps it in quotes only when it contains a comma;
        /// inside such a value each " becomes \". Example: a,"b" becomes "a,\"b\"". A value with a
        /// quote but no comma is left unchanged.
        /// </summary>
        public static string ProcessCsvString(string inString)
        {
            string escaped = inString.Trim();

            escaped = escaped.Replace("\n", string.Empty);
            escaped = escaped.Replace("\r", string.Empty);

            if (escaped.Contains(","))
            {
                if (escaped.Contains("\""))
                {
                    escaped = escaped.Replace("\"", "\\\"");
                }
                escaped = "\"" + escaped + "\"";
            }
            return escaped;
        }

        /// <summary>
        /// Joins date and time with a comma, so this string fills two CSV cells; passing it through
        /// ProcessCsvString would quote it into one. Month, day, hour, minute and second are padded
        /// to two digits and milliseconds to three, so millisecond 7 gives 007. No time-zone
        /// conversion is done.
        /// </summary>
        public static string DateToLongCsvFormat(this DateTime dt) => $"{dt.Year}-{PadTwo(dt.Month, '0')}-{PadTwo(dt.Day, '0')},{PadTwo(dt.Hour, '0')}:{PadTwo(dt.Minute, '0')}:{PadTwo(dt.Second, '0')}.{PadThree(dt.Millisecond, '0')}";




        /// <summary>
        /// Decimal mode pads each byte to three places with spaces and separates bytes with one
        /// space. Hex mode writes two uppercase digits followed by ", " and also adds the
        /// separating space. For bytes 10 and 255, decimal gives byte&lt;dec&gt;[]{  10 255} and
        /// hex gives byte&lt;hex&gt;[]{ 0A,  FF, }. With bHeader false the prefix is left out.
        /// </summary>
        public static string ByteArrayToString(byte[] bytes, bool bDecimal = true, bool bHeader = true)
        {
            StringBuilder tgt = bDecimal ? new StringBuilder(bHeader ? "byte<dec>[]" : string.Empty) : new StringBuilder(bHeader ? "byte<hex>[]" : string.Empty); 
            tgt.Append("{ ");
            bool bFirst = true;
            foreach (var b in bytes)
            {
                if (!bFirst) tgt.Append(" ");

                if( bDecimal )
                {
                    tgt.Append(PadThree(b, ' '));
                }
                else
                {
                    if (b < 16)
                    {
                        tgt.Append("0" + b.ToString("X") + ", ");
                    }
                    else
                    {
                        tgt.Append(b.ToString("X") + ", ");
                    }
                }
                bFirst = false;
            }
            tgt.Append("}");

            return tgt.ToString();
        }

        /// <summary>
        /// Values below 10 get one padding character in front: 7 becomes 07.
        /// </summary>
        static string PadTwo(int s, char padding = '0')
        {
            if (s >= 10) return s.ToString(); else return padding + "" + s;
        }

        /// <summary>
        /// Values below 100 get one padding character and values below 10 get two, so 42 becomes
        /// 042 and 7 becomes 007; with a space as padding, numbers right-align in three columns.
        /// </summary>
        static string PadThree(int s, char padding = '0')
        {
            if (s >= 100) return s.ToString();
            else if (s >= 10) return padding + "" + s;
            else return padding + "" + padding + "" + s;
        }
    }
}
