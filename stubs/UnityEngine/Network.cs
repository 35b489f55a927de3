// Stand-in of Unity's legacy networking and master server (not Unity): text lines over TCP on loopback, registrations as files in a folder.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine {
	public class RPC : Attribute { }
	public enum RPCMode { Others }
	public enum MasterServerEvent { HostListReceived }
	public struct NetworkPlayer {
		internal int number;
		public string ipAddress;
		public override string ToString() => number.ToString();
	}
	public struct NetworkViewID {
		public NetworkPlayer owner;
		internal int number;
	}
	public class NetworkView : Component {
		public NetworkViewID viewID;
		public bool isMine => viewID.owner.number == Network.player.number;
		/// <summary>
		/// Sends only the first argument, as text, and ignores the mode, where Unity passes every
		/// argument to the receivers the mode names.
		/// </summary>
		public void RPC(string name, RPCMode mode, params object[] args) => Network.Send("R " + viewID.number + " " + name + " " + args[0]);
	}
	public class HostData {
		public string gameName, ip;
		public int port;
	}

	public static class Network {
		public static bool isServer, isClient;
		public static NetworkPlayer player;
		internal static int port;
		static int views;
		static StreamWriter server;
		static List<StreamWriter> peers = new List<StreamWriter>();
		static List<string> buffer = new List<string>();
		static ConcurrentQueue<Action> inbox = new ConcurrentQueue<Action>();

		/// <summary>
		/// Always false here; Unity checks whether the machine has a public address.
		/// </summary>
		public static bool HavePublicAddress() => false;
		/// <summary>
		/// Listens on loopback only and ignores the connection limit and NAT flag, both of which
		/// Unity's server uses.
		/// </summary>
		public static void InitializeServer(int connections, int listenPort, bool useNat) {
			TcpListener l = new TcpListener(IPAddress.Loopback, port = listenPort);
			l.Start();
			isServer = true;
			Run(() => {
				while (l.AcceptTcpClient() is TcpClient c) inbox.Enqueue(() => Join(c));
			});
			inbox.Enqueue(() => Engine.Broadcast("OnServerInitialized"));
		}
		static void Join(TcpClient c) {
			StreamWriter w = Listen(c);
			peers.Add(w);
			w.WriteLine("N " + peers.Count);
			buffer.ForEach(w.WriteLine);
			Engine.Broadcast("OnPlayerConnected", new NetworkPlayer { number = peers.Count, ipAddress = ((IPEndPoint)c.Client.RemoteEndPoint).Address.ToString() });
		}
		public static void Connect(HostData host) => server = Listen(new TcpClient(host.ip, host.port));
		static StreamWriter Listen(TcpClient c) {
			StreamWriter w = new StreamWriter(c.GetStream()) { AutoFlush = true };
			StreamReader r = new StreamReader(c.GetStream());
			Run(() => {
				try {
					while (r.ReadLine() is string line) inbox.Enqueue(() => Receive(line, w));
				}
				catch (IOException) { }
			});
			return w;
		}
		static void Run(ThreadStart loop) => new Thread(loop) { IsBackground = true }.Start();
		static void Receive(string line, StreamWriter from) {
			string[] p = line.Split(' ');
			if (p[0] == "N") {
				player.number = int.Parse(p[1]);
				isClient = true;
				Engine.Broadcast("OnConnectedToServer");
				return;
			}
			if (isServer) Relay(line, from);
			if (p[0] == "I") Spawn(Engine.prefabs[p[2]], int.Parse(p[1]), Parse(p, 3), new Quaternion(Parse(p, 6)));
			else Engine.all.SelectMany(g => g.comps.OfType<NetworkView>()).First(v => v.viewID.number == int.Parse(p[1])).gameObject.SendMessage(p[2], string.Join(" ", p, 3, p.Length - 3));
		}
		/// <summary>
		/// The group is ignored here, unlike Unity, which puts the instantiation in that network
		/// group.
		/// </summary>
		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group) {
			GameObject g = (GameObject)prefab;
			int view = ++views * 100 + player.number;
			Send("I " + view + " " + g.name + Format(position) + Format(rotation.eulerAngles));
			return Spawn(g, view, position, rotation);
		}
		static GameObject Spawn(GameObject prefab, int view, Vector3 position, Quaternion rotation) {
			GameObject g = Engine.Clone(prefab, null, position, rotation);
			g.GetComponent<NetworkView>().viewID = new NetworkViewID { number = view, owner = new NetworkPlayer { number = view % 100 } };
			Engine.Wake(g);
			return g;
		}
		static string Format(Vector3 v) => " " + v.x + " " + v.y + " " + v.z;
		static Vector3 Parse(string[] p, int i) => new Vector3(float.Parse(p[i]), float.Parse(p[i + 1]), float.Parse(p[i + 2]));
		internal static void Send(string line) {
			if (isServer) Relay(line, null);
			else if (isClient) server.WriteLine(line);
		}
		static void Relay(string line, StreamWriter from) {
			if (line[0] == 'I') buffer.Add(line);
			foreach (StreamWriter w in peers) if (w != from) {
				try { w.WriteLine(line); }
				catch (IOException) { }
			}
		}
		internal static void Poll() {
			while (inbox.TryDequeue(out Action a)) a();
		}
	}

	public static class MasterServer {
		static HostData[] hosts = new HostData[0];
		static string folder => Environment.GetEnvironmentVariable("MASTER_SERVER_FOLDER") ?? Path.GetTempPath();
		public static void RegisterHost(string gameTypeName, string gameName) {
			string f = Path.Combine(folder, gameTypeName + "." + Environment.ProcessId);
			// Records localhost as the address, where Unity's master server lists the address the
			// host connects from.
			File.WriteAllLines(f, new[] { gameName, "localhost", Network.port.ToString() });
			AppDomain.CurrentDomain.ProcessExit += (s, e) => File.Delete(f);
		}
		public static void RequestHostList(string gameTypeName) {
			hosts = Directory.GetFiles(folder, gameTypeName + ".*").Select(File.ReadAllLines).Select(l => new HostData { gameName = l[0], ip = l[1], port = int.Parse(l[2]) }).ToArray();
			Engine.Broadcast("OnMasterServerEvent", MasterServerEvent.HostListReceived);
		}
		public static HostData[] PollHostList() => hosts;
	}
}
