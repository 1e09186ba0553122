// Stands in for the bridge (a device on the home network) and its discovery service: an HTTP/1.1 server on
// 127.0.0.1 that answers the bridge's API v1 for three lights. Starting it routes this process's HTTP to it,
// so the program's own URLs stay as written and nothing leaves the machine.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace HueBridge
{
    public class BridgeLight
    {
        public bool On = true;
        public int Bri = 254, Hue, Sat = 254;
    }

    public class BridgeServer
    {
        readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        readonly HashSet<string> _users = new HashSet<string>();
        DateTime _linkPressed = DateTime.MinValue;

        public Dictionary<string, BridgeLight> Lights { get; } = new Dictionary<string, BridgeLight>
        {
            ["1"] = new BridgeLight { Hue = 8000 },
            ["2"] = new BridgeLight { Hue = 30000 },
            ["3"] = new BridgeLight { Hue = 60000 },
        };

        public string Address { get; private set; }

        public static BridgeServer Start()
        {
            var bridge = new BridgeServer();
            bridge._listener.Start();
            bridge.Address = "127.0.0.1:" + ((IPEndPoint)bridge._listener.LocalEndpoint).Port;
            HttpClient.DefaultProxy = new WebProxy("http://" + bridge.Address);
            _ = bridge.AcceptAsync();
            return bridge;
        }

        public void PressLinkButton()
        {
            lock (this)
                _linkPressed = DateTime.UtcNow;
        }

        // The proxy still points here afterwards, so a stopped bridge is one that does not answer.
        public void Stop() => _listener.Stop();

        async Task AcceptAsync()
        {
            while (true)
            {
                TcpClient client;
                try { client = await _listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(client));
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.UTF8);
                string[] request = reader.ReadLine().Split(' ');
                var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (string line; !string.IsNullOrEmpty(line = reader.ReadLine());)
                    headers[line.Substring(0, line.IndexOf(':'))] = line.Substring(line.IndexOf(':') + 1).Trim();
                var body = new char[headers.TryGetValue("Content-Length", out string length) ? int.Parse(length) : 0];
                reader.ReadBlock(body, 0, body.Length);
                var uri = new Uri(request[1].StartsWith("/") ? "http://" + headers["Host"] + request[1] : request[1]);
                string reply;
                lock (this)
                    reply = Answer(request[0], uri, new string(body)).ToString(Formatting.None);
                byte[] content = Encoding.UTF8.GetBytes(reply);
                stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n"));
                stream.Write(content);
            }
        }

        JToken Answer(string method, Uri uri, string body)
        {
            // internalipaddress carries the server's address with its port, where the discovery
            // service lists a bare IP address.
            if (uri.Host == "www.meethue.com" && uri.AbsolutePath == "/api/nupnp")
                return new JArray(new JObject { ["id"] = "standin0001", ["internalipaddress"] = Address });
            string[] path = uri.AbsolutePath.Trim('/').Split('/');
            string resource = "/" + string.Join("/", path.Skip(2));
            if (path.Length == 1 && method == "POST")
                return Register(JObject.Parse(body));
            if (path.Length < 2 || !_users.Contains(path[1]))
                return Error(1, resource, "unauthorized user");
            if (path.Length == 2 && method == "GET")
                return new JObject
                {
                    ["lights"] = new JObject(Lights.Keys.Select(id => new JProperty(id, Describe(id)))),
                    ["config"] = new JObject { ["name"] = "Bridge stand-in", ["ipaddress"] = Address },
                };
            if (path.Length >= 4 && path[2] == "lights" && Lights.ContainsKey(path[3]))
            {
                if (path.Length == 4 && method == "GET")
                    return Describe(path[3]);
                if (path.Length == 5 && path[4] == "state" && method == "PUT")
                    return SetState(path[3], JObject.Parse(body));
            }
            return Error(3, resource, "resource, " + resource + ", not available");
        }

        JToken Register(JObject request)
        {
            if (string.IsNullOrEmpty((string)request["devicetype"]))
                return Error(7, "", "invalid value, " + request["devicetype"] + ", for parameter, devicetype");
            if ((DateTime.UtcNow - _linkPressed).TotalSeconds > 30)
                return Error(101, "", "link button not pressed");
            string user = Guid.NewGuid().ToString("N");
            _users.Add(user);
            return new JArray(new JObject { ["success"] = new JObject { ["username"] = user } });
        }

        JObject Describe(string id)
        {
            BridgeLight light = Lights[id];
            // ct is always 153 here, where the bridge reports the light's current colour
            // temperature.
            return new JObject
            {
                ["state"] = new JObject
                {
                    ["on"] = light.On, ["bri"] = light.Bri, ["hue"] = light.Hue, ["sat"] = light.Sat, ["ct"] = 153,
                    ["alert"] = "none", ["effect"] = "none", ["colormode"] = "hs", ["reachable"] = true,
                },
                ["type"] = "Extended color light",
                ["name"] = "Bulb " + id,
            };
        }

        JToken SetState(string id, JObject changes)
        {
            BridgeLight light = Lights[id];
            var reply = new JArray();
            foreach (KeyValuePair<string, JToken> change in changes)
            {
                // Only on, hue, sat and bri are applied; any other key, such as ct, xy or
                // transitiontime, is skipped with no entry in the reply, whereas the bridge
                // applies those too. Changes also apply while the light is off, where the bridge
                // answers hue, sat and bri with error 201.
                if (change.Key == "on") light.On = (bool)change.Value;
                else if (change.Key == "hue") light.Hue = (int)change.Value;
                else if (change.Key == "sat") light.Sat = (int)change.Value;
                else if (change.Key == "bri") light.Bri = (int)change.Value;
                else continue;
                reply.Add(new JObject { ["success"] = new JObject { ["/lights/" + id + "/state/" + change.Key] = change.Value } });
            }
            Console.WriteLine("bulb {0}: on={1} hue={2} sat={3} bri={4}", id, light.On, light.Hue, light.Sat, light.Bri);
            return reply;
        }

        static JArray Error(int type, string address, string description) =>
            new JArray(new JObject { ["error"] = new JObject { ["type"] = type, ["address"] = address, ["description"] = description } });
    }
}
