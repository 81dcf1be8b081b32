using System;
using System.Net;

namespace Garribex.MilliK
{
    public class NetworkSettings
    {
        public enum IPType
        {
            Static,
            Dynamic
        }

        public static IPAddress ReadCurrentIPAddress()
        {
            // The current address is taken to be the stored static one; no DHCP-assigned address
            // is looked up.
            return ReadStaticIPAddress();
        }

        public static IPAddress ReadStaticIPAddress()
        {
            try
            {
                UInt32 subKey;
                Registry.OpenLocalMachineRegistryKey("Comm\\FEC1\\Parms\\TcpIp", out subKey);
                // subKey is unsigned, so this check only catches a zero handle.
                if (subKey <= 0)
                {
                    return IPAddress.Loopback;
                }

                string ipAddress;
                Registry.QueryRegistryValue(subKey, "IpAddress", out ipAddress);

                // The key is closed before parsing, so a malformed value does not leave it open.
                Registry.CloseRegistryKey(subKey);

                char[] splitter = new char[] { '.' };
                string[] values = ipAddress.Split(splitter);
                Int64 ipNumber = 0;
                ipNumber += Int64.Parse(values[3]) << 24;
                ipNumber += Int64.Parse(values[2]) << 16;
                ipNumber += Int64.Parse(values[1]) << 8;
                ipNumber += Int64.Parse(values[0]);
                return new IPAddress(ipNumber);
            }
            catch
            {
                return IPAddress.Loopback;
            }
        }

        public static void WriteStaticIPAddress(IPAddress address)
        {
            try
            {
                UInt32 subKey;
                Registry.OpenLocalMachineRegistryKey("Comm\\FEC1\\Parms\\TcpIp", out subKey);
                if (subKey <= 0)
                {
                    return;
                }
                // Stored as dotted-decimal text, the same form the read methods parse back.
                Registry.WriteRegistryValue(subKey, "IpAddress", address.ToString());
                Registry.FlushRegistryKey(subKey);
                Registry.CloseRegistryKey(subKey);
            }
            catch
            {
            }
        }

        public static IPType ReadIPType()
        {
            try
            {
                UInt32 subKey;
                Registry.OpenLocalMachineRegistryKey("Comm\\FEC1\\Parms\\TcpIp", out subKey);
                if (subKey <= 0)
                {
                    return IPType.Static;
                }

                int type;
                Registry.QueryRegistryValue(subKey, "EnableDHCP", out type);

                Registry.CloseRegistryKey(subKey);

                // An EnableDHCP value of 0 means Static; any other value means Dynamic.
                if (type == 0)
                {
                    return IPType.Static;
                }
                else
                {
                    return IPType.Dynamic;
                }
            }
            catch
            {
                return IPType.Static;
            }
        }

        public static void WriteIPType(IPType type)
        {
            try
            {
                UInt32 subKey;
                Registry.OpenLocalMachineRegistryKey("Comm\\FEC1\\Parms\\TcpIp", out subKey);
                if (subKey <= 0)
                {
                    return;
                }

                // Only Dynamic writes 1; every other value writes 0.
                int newType = 0;//static
                if (type == IPType.Dynamic)
                {
                    newType = 1;
                }

                Registry.WriteRegistryValue(subKey, "EnableDHCP", newType);
                Registry.FlushRegistryKey(subKey);
                Registry.CloseRegistryKey(subKey);
            }
            catch
            {
         
            }
        }

        public static IPAddress ReadSubnetAddress()
        {
            try
            {
                UInt32 subKey;
                Registry.OpenLocalMachineRegistryKey("Comm\\FEC1\\Parms\\TcpIp", out subKey);
                if (subKey <= 0)
                {
                    return new IPAddress(new byte[]{255,255,255,0});
                }

                string subnetAddress;
                Registry.QueryRegistryValue(subKey, "Subnetmask", out subnetAddress);

                Registry.CloseRegistryKey(subKey);

                char[] splitter = new char[] { '.' };
                string[] values = subnetAddress.Split(splitter);
                Int64 ipNumber = 0;
                ipNumber += Int64.Parse(values[3]) << 24;
                ipNumber += Int64.Parse(values[2]) << 16;
                ipNumber += Int64.Parse(values[1]) << 8;
                ipNumber += Int64.Parse(values[0]);
                return new IPAddress(ipNumber);
            }
            catch
            {
                return new IPAddress(new byte[] { 255, 255, 255, 0 });
            }
        }

        public static void WriteSubnetAddress(IPAddress address)
        {
            try
            {
                UInt32 subKey;
                Registry.OpenLocalMachineRegistryKey("Comm\\FEC1\\Parms\\TcpIp", out subKey);
                if (subKey <= 0)
                {
                    return;
                }
                Registry.WriteRegistryValue(subKey, "Subnetmask", address.ToString());
                Registry.FlushRegistryKey(subKey);
                Registry.CloseRegistryKey(subKey);
            }
            catch
            {
            }
        }

        public static IPAddress ReadGatewayAddress()
        {
            try
            {
                UInt32 subKey;
                Registry.OpenLocalMachineRegistryKey("Comm\\FEC1\\Parms\\TcpIp", out subKey);
                if (subKey <= 0)
                {
                    return IPAddress.Loopback;
                }

                string gateway;
                Registry.QueryRegistryValue(subKey, "DefaultGateway", out gateway);

                Registry.CloseRegistryKey(subKey);

                char[] splitter = new char[] { '.' };
                // Same packing as ReadStaticIPAddress. An empty value splits into a single part,
                // so values[3] throws and loopback is returned.
                string[] values = gateway.Split(splitter);
                Int64 ipNumber = 0;
                ipNumber += Int64.Parse(values[3]) << 24;
                ipNumber += Int64.Parse(values[2]) << 16;
                ipNumber += Int64.Parse(values[1]) << 8;
                ipNumber += Int64.Parse(values[0]);
                return new IPAddress(ipNumber);
            }
            catch
            {
                return IPAddress.Loopback;
            }
        }

        public static void WriteGatewayAddress(IPAddress address)
        {
            try
            {
                UInt32 subKey;
                Registry.OpenLocalMachineRegistryKey("Comm\\FEC1\\Parms\\TcpIp", out subKey);
                if (subKey <= 0)
                {
                    return;
                }
                Registry.WriteRegistryValue(subKey, "DefaultGateway", address.ToString());
                Registry.FlushRegistryKey(subKey);
                Registry.CloseRegistryKey(subKey);
            }
            catch
            {
            }
        }
    }
  
}
