/*
 * Finds serial ports by asking WMI for Plug and Play devices whose caption contains "(COM". It
 * splits each caption into a port name and a description, logs the results and returns them as
 * SerialPortInfo objects. PortInfoComparer matches entries by name alone, so lists built this way
 * can be deduplicated or compared by port name.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Management;

namespace DortaRia
{
    public class SerialPortInfo
    {
        private readonly string _name;
        private readonly string _description;
        private readonly string _renderedText;

        public SerialPortInfo(string name, string description)
        {
            _name = name;
            _description = description;
            // Built once in the constructor; for name "COM3" and description "USB Serial Device"
            // it holds "(COM3) USB Serial Device".
            _renderedText = $"({_name}) {description}";
        }

        public string Name => _name;
        public string Description => _description;
        public string RenderedText => _renderedText;

        public static List<SerialPortInfo> GetCurrentCOMList(ILog log)
        {
            using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity WHERE Caption like '%(COM%'"))
            {
                var portnames = SerialPort.GetPortNames();
                var ports = searcher.Get().Cast<ManagementBaseObject>().ToList();
                var captions = (from p in ports select p["Caption"].ToString());
                var portList = new List<SerialPortInfo>();

                foreach (string s in captions)
                {
                    string name;
                    string caption;

                    // Matching ignores case, so both "(com" and "(COM" mark where the port name
                    // starts.
                    var comIndex = s.IndexOf("(com", StringComparison.OrdinalIgnoreCase);

                    if (comIndex != -1)
                    {
                        // Everything from the parenthesis on becomes the name, with the brackets
                        // removed. For "USB Serial Device (COM3)" the index is 18, so the name is
                        // "COM3", and the next line takes the first 17 characters, "USB Serial
                        // Device", leaving out the space before the parenthesis.
                        name = s.Substring(comIndex).Replace(")", string.Empty).Replace("(", string.Empty).Trim();
                        caption = s.Substring(0, comIndex - 1).Trim();
                        log.Info("Calculated name: " + name);
                        log.Info("Calculated caption: " + caption);
                    }
                    else
                    {
                        // Without a "(com" marker, the whole caption becomes the description and
                        // the name stays empty.
                        name = string.Empty;
                        caption = s;
                    }

                    portList.Add(new SerialPortInfo(name, caption));
                }

                log.Info("Found COM ports:");
                foreach (var p in portList)
                    log.Info($"Port name: [{p.Name}], Description [{p.Description}]");

                return portList;
            }
        }

        public override string ToString()
        {
            return _name + " - " + _description;
        }
    }


    public class PortInfoComparer : IEqualityComparer<SerialPortInfo>
    {
        public bool Equals(SerialPortInfo a, SerialPortInfo b)
        {
            // Descriptions are ignored, so two entries for the same port name count as equal.
            if (a.Name == b.Name)
                return true;
            else
                return false;
        }

        public int GetHashCode(SerialPortInfo p)
        {
            // Only the name, as in Equals, so equal ports share a hash code.
            return (p.Name ?? string.Empty).GetHashCode();
        }
    }
}
