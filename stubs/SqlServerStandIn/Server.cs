// Plain stand-in for SQL Server, which can't be had here. It listens on 127.0.0.1 only and answers
// with the name, instance, version, login and password it is started with:
// - UDP, the SQL Server Browser (MC-SQLR): CLNT_BCAST_EX and CLNT_UCAST_EX get SVR_RESP with its one
//   instance; CLNT_UCAST_INST gets it only when the instance name matches.
// - TCP, TDS (MS-TDS): PRELOGIN (encryption not supported, so no TLS) and LOGIN7 with SQL Server
//   authentication; the right login gets LOGINACK with the version, a wrong one error 18456. It has
//   no databases and runs no SQL: any later request gets an error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
    /// <summary>
    /// The SQL Server Browser on the UDP port and the TDS logins on the TCP port, on 127.0.0.1.
    /// </summary>
    public class Server : IDisposable
    {
        private const string DefaultInstance = "MSSQLSERVER";
        private const int DefaultPacketSize = 4096;

        private readonly string _name;
        private readonly string _instance;
        private readonly string _version;
        private readonly Version _parsedVersion;
        private readonly string _login;
        private readonly string _password;
        private readonly int _tcpPort;
        private readonly int _udpPort;
        private readonly List<TcpClient> _clients = new List<TcpClient>();
        private TcpListener _listener;
        private UdpClient _udp;

        /// <param name="version">major.minor.build[.revision], e.g. 11.0.3000.0</param>
        public Server(string name, string instance, string version, string login, string password, int tcpPort, int udpPort)
        {
            _name = name;
            _instance = instance;
            _version = version;
            _parsedVersion = new Version(version);
            _login = login;
            _password = password;
            _tcpPort = tcpPort;
            _udpPort = udpPort;
        }

        public void Start()
        {
            _udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, _udpPort));
            _listener = new TcpListener(IPAddress.Loopback, _tcpPort);
            _listener.Start();
            StartThread(AnswerBrowserQueries);
            StartThread(AcceptConnections);
        }

        public void Stop()
        {
            _udp?.Close();
            _listener?.Stop();
            lock (_clients)
            {
                foreach (var client in _clients)
                {
                    client.Close();
                }
                _clients.Clear();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private string ServerName
        {
            get { return _instance.Equals(DefaultInstance, StringComparison.OrdinalIgnoreCase) ? _name : _name + "\\" + _instance; }
        }

        private static void StartThread(ThreadStart start)
        {
            new Thread(start) { IsBackground = true }.Start();
        }

        #region UDP: SQL Server Resolution Protocol

        private void AnswerBrowserQueries()
        {
            try
            {
                while (true)
                {
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    var request = _udp.Receive(ref from);
                    // Only 0x02, 0x03 and 0x04 get a reply. The dedicated admin connection query
                    // CLNT_UCAST_DAC goes unanswered here, while the SQL Server Browser answers it
                    // with the admin port.
                    if (request.Length == 0)
                    {
                        continue;
                    }
                    // CLNT_UCAST_INST: 0x04, the instance name, 0x00
                    var askedForThisInstance = request[0] == 0x04
                        && Encoding.ASCII.GetString(request, 1, request.Length - 1).TrimEnd('\0').Equals(_instance, StringComparison.OrdinalIgnoreCase);
                    // CLNT_BCAST_EX, CLNT_UCAST_EX
                    if (request[0] == 0x02 || request[0] == 0x03 || askedForThisInstance)
                    {
                        var data = Encoding.ASCII.GetBytes(string.Format("ServerName;{0};InstanceName;{1};IsClustered;No;Version;{2};tcp;{3};;", _name, _instance, _version, _tcpPort));
                        var response = new byte[3 + data.Length];
                        response[0] = 0x05; // SVR_RESP
                        response[1] = (byte)data.Length;
                        response[2] = (byte)(data.Length >> 8);
                        data.CopyTo(response, 3);
                        _udp.Send(response, response.Length, from);
                    }
                }
            }
            catch (SocketException)
            {
                // stopped
            }
            catch (ObjectDisposedException)
            {
                // stopped
            }
        }

        #endregion

        #region TCP: TDS

        private void AcceptConnections()
        {
            try
            {
                while (true)
                {
                    var client = _listener.AcceptTcpClient();
                    lock (_clients)
                    {
                        _clients.Add(client);
                    }
                    StartThread(() => Serve(client));
                }
            }
            catch (SocketException)
            {
                // stopped
            }
            catch (ObjectDisposedException)
            {
                // stopped
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                using (client)
                {
                    var stream = client.GetStream();
                    var packetSize = DefaultPacketSize;
                    byte type;
                    byte[] message;
                    while (ReadMessage(stream, out type, out message))
                    {
                        if (type == 0x12)
                        {
                            Send(stream, PreLoginResponse(), packetSize);
                        }
                        else if (type == 0x10)
                        {
                            if (!Login(stream, message, ref packetSize))
                            {
                                break;
                            }
                        }
                        else
                        {
                            var tokens = new MemoryStream();
                            var writer = new BinaryWriter(tokens);
                            WriteError(writer, 50000, 16, "The SQL Server stand-in answers logins only.");
                            WriteDone(writer, 0x0002);
                            Send(stream, tokens.ToArray(), packetSize);
                        }
                    }
                }
            }
            catch (IOException)
            {
                // the client went away
            }
            catch (ObjectDisposedException)
            {
                // stopped
            }
            finally
            {
                lock (_clients)
                {
                    _clients.Remove(client);
                }
            }
        }

        /// <summary>
        /// Options VERSION, ENCRYPTION (ENCRYPT_NOT_SUP), INSTOPT, THREADID, MARS (off).
        /// </summary>
        private byte[] PreLoginResponse()
        {
            // INSTOPT is always answered 0x00, a match, whatever instance name the client sent.
            // SQL Server answers nonzero when the name does not match its instance.
            var options = new[]
            {
                new byte[] { (byte)_parsedVersion.Major, (byte)_parsedVersion.Minor, (byte)(_parsedVersion.Build >> 8), (byte)_parsedVersion.Build, 0, 0 },
                new byte[] { 0x02 },
                new byte[] { 0x00 },
                new byte[0],
                new byte[] { 0x00 }
            };
            var headers = new MemoryStream();
            var data = new MemoryStream();
            var offset = options.Length * 5 + 1;
            for (var token = 0; token < options.Length; token++)
            {
                headers.Write(new byte[] { (byte)token, (byte)(offset >> 8), (byte)offset, 0, (byte)options[token].Length }, 0, 5);
                data.Write(options[token], 0, options[token].Length);
                offset += options[token].Length;
            }
            headers.WriteByte(0xFF);
            data.WriteTo(headers);
            return headers.ToArray();
        }

        /// <summary>
        /// Answers a LOGIN7 message; false when the login failed.
        /// </summary>
        private bool Login(Stream stream, byte[] login, ref int packetSize)
        {
            var userName = ReadLoginString(login, 40, false);
            var password = ReadLoginString(login, 44, true);
            var tokens = new MemoryStream();
            var writer = new BinaryWriter(tokens);
            var requestedPacketSize = BitConverter.ToInt32(login, 8);
            var succeeded = userName.Equals(_login, StringComparison.OrdinalIgnoreCase) && password == _password;
            if (succeeded)
            {
                // Only this database change is sent, and it always names master, whatever database
                // LOGIN7 asks for. SQL Server switches to the requested or default database and
                // also reports the language and collation.
                WriteEnvChange(writer, 1, "master", "master");
                WriteToken(writer, 0xAD, ack =>
                {
                    ack.Write((byte)1); // SQL_TSQL
                    // The client's TDS version is echoed back unchanged. SQL Server answers with
                    // the version it negotiated, which can be lower than the one the client
                    // offered.
                    ack.Write(new[] { login[7], login[6], login[5], login[4] }); // the client's TDS version
                    WriteBVarChar(ack, "SqlServerStandIn");
                    ack.Write((byte)_parsedVersion.Major);
                    ack.Write((byte)_parsedVersion.Minor);
                    ack.Write((byte)(_parsedVersion.Build >> 8));
                    ack.Write((byte)_parsedVersion.Build);
                });
                if (requestedPacketSize > 0)
                {
                    WriteEnvChange(writer, 4, requestedPacketSize.ToString(), packetSize.ToString());
                }
                WriteDone(writer, 0x0000);
            }
            else
            {
                WriteError(writer, 18456, 14, string.Format("Login failed for user '{0}'.", userName));
                WriteDone(writer, 0x0002);
            }
            Send(stream, tokens.ToArray(), packetSize);
            if (succeeded && requestedPacketSize > 0)
            {
                packetSize = requestedPacketSize;
            }
            return succeeded;
        }

        /// <summary>
        /// Reads the UCS-2 string whose offset and length (in characters) are at the given place of
        /// LOGIN7; a password is obfuscated: each byte has its nibbles swapped, then XOR 0xA5.
        /// </summary>
        private static string ReadLoginString(byte[] login, int at, bool isPassword)
        {
            var bytes = new byte[BitConverter.ToUInt16(login, at + 2) * 2];
            Array.Copy(login, BitConverter.ToUInt16(login, at), bytes, 0, bytes.Length);
            if (isPassword)
            {
                for (var i = 0; i < bytes.Length; i++)
                {
                    var b = bytes[i] ^ 0xA5;
                    bytes[i] = (byte)((b << 4) | (b >> 4));
                }
            }
            return Encoding.Unicode.GetString(bytes);
        }

        private void WriteError(BinaryWriter writer, int number, byte severity, string text)
        {
            WriteToken(writer, 0xAA, error =>
            {
                error.Write(number);
                error.Write((byte)1); // state
                error.Write(severity);
                error.Write((ushort)text.Length);
                error.Write(Encoding.Unicode.GetBytes(text));
                WriteBVarChar(error, ServerName);
                WriteBVarChar(error, string.Empty); // procedure
                error.Write(1); // line
            });
        }

        private static void WriteEnvChange(BinaryWriter writer, byte type, string newValue, string oldValue)
        {
            WriteToken(writer, 0xE3, change =>
            {
                change.Write(type);
                WriteBVarChar(change, newValue);
                WriteBVarChar(change, oldValue);
            });
        }

        private static void WriteDone(BinaryWriter writer, ushort status)
        {
            writer.Write((byte)0xFD);
            writer.Write(status);
            writer.Write((ushort)0); // CurCmd
            // DoneRowCount is always written in eight bytes. SQL Server writes it in four bytes to
            // clients using TDS versions before 7.2.
            writer.Write(0L); // DoneRowCount
        }

        /// <summary>
        /// Writes a token whose body is preceded by its length as a little-endian ushort.
        /// </summary>
        private static void WriteToken(BinaryWriter writer, byte type, Action<BinaryWriter> writeBody)
        {
            var body = new MemoryStream();
            writeBody(new BinaryWriter(body));
            writer.Write(type);
            writer.Write((ushort)body.Length);
            writer.Write(body.ToArray());
        }

        private static void WriteBVarChar(BinaryWriter writer, string text)
        {
            writer.Write((byte)text.Length);
            writer.Write(Encoding.Unicode.GetBytes(text));
        }

        /// <summary>
        /// Reads the packets of one message up to the one marked end of message.
        /// </summary>
        private static bool ReadMessage(Stream stream, out byte type, out byte[] message)
        {
            var data = new MemoryStream();
            var header = new byte[8];
            type = 0;
            message = null;
            do
            {
                if (!ReadFully(stream, header, header.Length))
                {
                    return false;
                }
                type = header[0];
                var body = new byte[((header[2] << 8) | header[3]) - header.Length];
                if (!ReadFully(stream, body, body.Length))
                {
                    return false;
                }
                data.Write(body, 0, body.Length);
            }
            while ((header[1] & 0x01) == 0);
            message = data.ToArray();
            return true;
        }

        private static bool ReadFully(Stream stream, byte[] buffer, int count)
        {
            var read = 0;
            while (read < count)
            {
                var got = stream.Read(buffer, read, count - read);
                if (got == 0)
                {
                    return false;
                }
                read += got;
            }
            return true;
        }

        /// <summary>
        /// Sends a tabular result (type 0x04) in packets of at most the packet size.
        /// </summary>
        private static void Send(Stream stream, byte[] payload, int packetSize)
        {
            var offset = 0;
            byte packetId = 1;
            do
            {
                var length = Math.Min(packetSize - 8, payload.Length - offset);
                var isLast = offset + length == payload.Length;
                // The SPID bytes of the header stay 0 in this stub. SQL Server puts the session's
                // process id there.
                var header = new byte[] { 0x04, (byte)(isLast ? 0x01 : 0x00), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, packetId++, 0 };
                stream.Write(header, 0, header.Length);
                stream.Write(payload, offset, length);
                offset += length;
            }
            while (offset < payload.Length);
        }

        #endregion
    }
}
