// Stand-in for the game's realtime (Photon) server: rooms in memory on 127.0.0.1 for stubs/Photon's client.
// Lobby room list, create / join by name / join random with a property filter, leave, room and player custom
// properties (merged, null removes, told to everyone in the room including the sender), RPC relay by target
// (all, others, master client, one actor; buffered ones replayed to later joiners), networked objects, master
// client choice (first in), switch, and hand-over when the master leaves, the master's kick, friends' online
// state and room, and Photon Chat's channels (a message published on a channel goes to its subscribers).
// Protocol: one JSON object per line over TCP (client "op" messages, server "ev" messages); values are the
// client's type-tagged values, kept and compared here as JSON text.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace PhotonServer
{
	public class Server
	{
		public const short GameIdAlreadyExists = 32766;
		public const short GameFull = 32765;
		public const short GameClosed = 32764;
		public const short NoRandomMatchFound = 32760;
		public const short GameDoesNotExist = 32758;
		public const short OperationNotAllowed = -3;

		private readonly object gate = new object();
		private readonly List<Peer> peers = new List<Peer>();
		private readonly List<GameRoom> rooms = new List<GameRoom>();
		private readonly Stopwatch clock = Stopwatch.StartNew();
		private TcpListener listener;
		private volatile bool running;

		public Server(int port)
		{
			Port = port;
		}

		// The port listened on (a free one is chosen when 0 was given).
		public int Port { get; private set; }

		public bool Quiet { get; set; }

		public Server Start()
		{
			// Binds to the loopback address only, so only programs on this machine can connect,
			// while a Photon server accepts clients from other machines.
			listener = new TcpListener(IPAddress.Loopback, Port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			running = true;
			Thread thread = new Thread(AcceptLoop) { IsBackground = true, Name = "PhotonServer accept" };
			thread.Start();
			Log("listening on 127.0.0.1:" + Port);
			return this;
		}

		public void Stop()
		{
			running = false;
			try { listener.Stop(); } catch (Exception) { }
			Peer[] all;
			lock (gate)
				all = peers.ToArray();
			foreach (Peer peer in all)
				peer.Close();
		}

		// Names of the rooms now open on the server (for logs and tests).
		public string[] RoomNames
		{
			get { lock (gate) return rooms.Select(r => r.Name).ToArray(); }
		}

		private void AcceptLoop()
		{
			while (running)
			{
				TcpClient tcp;
				try
				{
					tcp = listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				tcp.NoDelay = true;
				Peer peer = new Peer(tcp);
				lock (gate)
					peers.Add(peer);
				Thread thread = new Thread(() => ReadLoop(peer)) { IsBackground = true, Name = "PhotonServer peer" };
				thread.Start();
			}
		}

		private void ReadLoop(Peer peer)
		{
			try
			{
				StreamReader reader = new StreamReader(peer.Tcp.GetStream(), new UTF8Encoding(false));
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					if (line.Length == 0)
						continue;
					JsonObject message;
					try
					{
						message = JsonNode.Parse(line) as JsonObject;
					}
					catch (Exception e)
					{
						Log("bad message: " + e.Message);
						continue;
					}
					if (message == null)
						continue;
					lock (gate)
					{
						try
						{
							Handle(peer, message);
						}
						catch (Exception e)
						{
							Log("error handling " + (string)message["op"] + ": " + e);
						}
					}
				}
			}
			catch (Exception)
			{
			}
			lock (gate)
			{
				if (peer.Room != null)
					RemoveFromRoom(peer);
				peers.Remove(peer);
				if (peer.UserId != null)
					Log(peer.UserId + " disconnected");
				PushRoomLists();
			}
			peer.Close();
		}

		private void Handle(Peer peer, JsonObject m)
		{
			switch ((string)m["op"])
			{
				case "hello":
				{
					peer.UserId = (string)m["userId"];
					peer.Nick = (string)m["nick"] ?? string.Empty;
					JsonObject welcome = Event("welcome");
					welcome["userId"] = peer.UserId;
					welcome["time"] = clock.ElapsedMilliseconds;
					peer.Send(welcome);
					Log(peer.UserId + " connected");
					break;
				}
				case "joinLobby":
					if (peer.Room != null)
						break;
					peer.InLobby = true;
					peer.Send(Event("lobby"));
					peer.Send(RoomList());
					break;
				case "leaveLobby":
					peer.InLobby = false;
					break;
				case "create":
				{
					if (peer.Room != null)
					{
						Fail(peer, "create", OperationNotAllowed, "Already in a room.");
						break;
					}
					string name = (string)m["room"];
					if (string.IsNullOrEmpty(name))
						name = Guid.NewGuid().ToString();
					if (FindRoom(name) != null)
					{
						Fail(peer, "create", GameIdAlreadyExists, "A game with the specified id already exist.");
						break;
					}
					AddPlayer(peer, NewRoom(name, m), true, m);
					break;
				}
				case "join":
				{
					if (peer.Room != null)
					{
						Fail(peer, "join", OperationNotAllowed, "Already in a room.");
						break;
					}
					string name = (string)m["room"];
					GameRoom room = FindRoom(name);
					if (room == null)
					{
						if (m["createIfMissing"] != null && (bool)m["createIfMissing"] && !string.IsNullOrEmpty(name))
							AddPlayer(peer, NewRoom(name, m), true, m);
						else
							Fail(peer, "join", GameDoesNotExist, "Game does not exist");
						break;
					}
					if (!room.Open)
						Fail(peer, "join", GameClosed, "Game closed");
					else if (room.IsFull)
						Fail(peer, "join", GameFull, "Game full");
					else
						AddPlayer(peer, room, false, m);
					break;
				}
				case "joinRandom":
				{
					if (peer.Room != null)
					{
						Fail(peer, "joinRandom", OperationNotAllowed, "Already in a room.");
						break;
					}
					JsonArray expected = m["expected"] as JsonArray;
					int max = m["max"] == null ? 0 : (int)m["max"];
					GameRoom room = rooms.FirstOrDefault(r => r.Open && r.Visible && !r.IsFull && (max == 0 || r.Max == max) && r.Props.Matches(expected, r.LobbyProps));
					if (room == null)
						Fail(peer, "joinRandom", NoRandomMatchFound, "No match found");
					else
						AddPlayer(peer, room, false, m);
					break;
				}
				case "leave":
					if (peer.Room != null)
					{
						RemoveFromRoom(peer);
						peer.Send(Event("left"));
						PushRoomLists();
					}
					break;
				case "roomProps":
				{
					GameRoom room = peer.Room;
					if (room == null)
						break;
					JsonArray expected = m["expected"] as JsonArray;
					// A failed expected-value check drops the change silently here, with no reply
					// to the sender, while Photon answers such an operation with an error.
					if (expected != null && !room.Props.Matches(expected, null))
						break;
					JsonArray props = m["props"] as JsonArray;
					room.Props.Merge(props);
					JsonObject ev = Event("roomProps");
					ev["props"] = props.DeepClone();
					ev["sender"] = peer.Actor;
					SendToRoom(room, ev, null);
					PushRoomLists();
					break;
				}
				case "roomState":
				{
					GameRoom room = peer.Room;
					if (room == null)
						break;
					room.Open = (bool)m["open"];
					room.Visible = (bool)m["visible"];
					room.Max = (int)m["max"];
					room.LobbyProps = Strings(m["lobbyProps"] as JsonArray);
					JsonObject ev = Event("roomState");
					ev["open"] = room.Open;
					ev["visible"] = room.Visible;
					ev["max"] = room.Max;
					ev["lobbyProps"] = new JsonArray(room.LobbyProps.Select(s => (JsonNode)s).ToArray());
					SendToRoom(room, ev, peer);
					PushRoomLists();
					break;
				}
				case "playerProps":
				{
					GameRoom room = peer.Room;
					if (room == null)
						break;
					int actor = (int)m["actor"];
					Peer target = room.Players.FirstOrDefault(p => p.Actor == actor);
					if (target == null)
						break;
					JsonArray expected = m["expected"] as JsonArray;
					// As with room properties, a mismatch on the expected values ignores the
					// change without telling the sender, unlike Photon, which returns an error.
					if (expected != null && !target.Props.Matches(expected, null))
						break;
					JsonArray props = m["props"] as JsonArray;
					target.Props.Merge(props);
					JsonObject ev = Event("playerProps");
					ev["actor"] = actor;
					ev["props"] = props.DeepClone();
					SendToRoom(room, ev, null);
					break;
				}
				case "nick":
				{
					peer.Nick = (string)m["nick"] ?? string.Empty;
					if (peer.Room != null)
					{
						JsonObject ev = Event("nick");
						ev["actor"] = peer.Actor;
						ev["nick"] = peer.Nick;
						SendToRoom(peer.Room, ev, peer);
					}
					break;
				}
				case "rpc":
					Relay(peer, m);
					break;
				case "inst":
				{
					GameRoom room = peer.Room;
					if (room == null)
						break;
					JsonObject ev = Event("inst");
					foreach (string key in new[] { "prefab", "pos", "rot", "group", "data", "views", "owner" })
						ev[key] = m[key] == null ? null : m[key].DeepClone();
					ev["sender"] = peer.Actor;
					ev["ts"] = Timestamp;
					int owner = (int)m["owner"];
					room.Buffer.Add(new Buffered { Actor = owner == 0 ? 0 : peer.Actor, Event = ev, Views = Ints(m["views"] as JsonArray) });
					SendToRoom(room, ev, peer);
					break;
				}
				case "destroy":
				{
					GameRoom room = peer.Room;
					if (room == null)
						break;
					int[] views = Ints(m["views"] as JsonArray);
					room.Buffer.RemoveAll(b => b.Views.Intersect(views).Any());
					JsonObject ev = Event("destroy");
					ev["views"] = m["views"].DeepClone();
					ev["sender"] = peer.Actor;
					SendToRoom(room, ev, peer);
					break;
				}
				case "setMaster":
				{
					GameRoom room = peer.Room;
					if (room == null)
						break;
					int actor = (int)m["actor"];
					if (!room.Players.Any(p => p.Actor == actor) || room.Master == actor)
						break;
					room.Master = actor;
					JsonObject ev = Event("master");
					ev["actor"] = actor;
					SendToRoom(room, ev, null);
					Log(room.Name + ": master client is now actor " + actor);
					break;
				}
				case "close":
				{
					// The master client's kick: the kicked client leaves the room itself.
					GameRoom room = peer.Room;
					if (room == null || room.Master != peer.Actor)
						break;
					int actor = (int)m["actor"];
					Peer target = room.Players.FirstOrDefault(p => p.Actor == actor);
					if (target != null)
						target.Send(Event("close"));
					break;
				}
				case "subscribe":
					// Channels are added without any answer to the client, whereas Photon Chat
					// confirms each subscription with a result.
					foreach (JsonNode channel in (JsonArray)m["channels"])
						peer.Channels.Add((string)channel);
					break;
				case "publish":
				{
					string channel = (string)m["channel"];
					JsonObject ev = Event("chat");
					ev["channel"] = channel;
					ev["sender"] = peer.UserId;
					ev["msg"] = m["msg"] == null ? null : m["msg"].DeepClone();
					foreach (Peer subscriber in peers.Where(p => p.Channels.Contains(channel)))
						subscriber.Send(ev);
					break;
				}
				case "findFriends":
				{
					JsonArray list = new JsonArray();
					foreach (JsonNode idNode in (JsonArray)m["ids"])
					{
						string id = (string)idNode;
						Peer friend = peers.FirstOrDefault(p => p.UserId != null && p.UserId == id && p.Room != null) ?? peers.FirstOrDefault(p => p.UserId != null && p.UserId == id);
						JsonObject info = new JsonObject();
						info["id"] = id;
						info["online"] = friend != null;
						info["room"] = friend != null && friend.Room != null ? friend.Room.Name : string.Empty;
						list.Add(info);
					}
					JsonObject ev = Event("friends");
					ev["list"] = list;
					peer.Send(ev);
					break;
				}
			}
		}

		// RPC relay by target: "all" (sender too), "others", "master", "actor" (one player); buffered ones are
		// kept and replayed to later joiners until their sender leaves.
		private void Relay(Peer peer, JsonObject m)
		{
			GameRoom room = peer.Room;
			if (room == null)
				return;
			JsonObject ev = Event("rpc");
			ev["sender"] = peer.Actor;
			ev["view"] = (int)m["view"];
			ev["method"] = (string)m["method"];
			ev["args"] = m["args"] == null ? new JsonArray() : m["args"].DeepClone();
			ev["ts"] = Timestamp;
			string target = (string)m["target"];
			switch (target)
			{
				case "all":
					SendToRoom(room, ev, null);
					break;
				case "others":
					SendToRoom(room, ev, peer);
					break;
				case "master":
				{
					Peer master = room.Players.FirstOrDefault(p => p.Actor == room.Master);
					if (master != null)
						master.Send(ev);
					break;
				}
				case "actor":
				{
					int actor = (int)m["actor"];
					Peer to = room.Players.FirstOrDefault(p => p.Actor == actor);
					if (to != null)
						to.Send(ev);
					break;
				}
			}
			if (m["buffered"] != null && (bool)m["buffered"] && (target == "all" || target == "others"))
				room.Buffer.Add(new Buffered { Actor = peer.Actor, Event = ev, Views = new[] { (int)m["view"] } });
		}

		private GameRoom NewRoom(string name, JsonObject m)
		{
			GameRoom room = new GameRoom(name);
			room.Max = m["max"] == null ? 0 : (int)m["max"];
			room.Open = m["open"] == null || (bool)m["open"];
			room.Visible = m["visible"] == null || (bool)m["visible"];
			room.Cleanup = m["cleanup"] == null || (bool)m["cleanup"];
			room.LobbyProps = Strings(m["lobbyProps"] as JsonArray);
			room.Props.Merge(m["props"] as JsonArray);
			rooms.Add(room);
			Log("room '" + name + "' created (max " + room.Max + (room.Visible ? "" : ", hidden") + ")");
			return room;
		}

		private void AddPlayer(Peer peer, GameRoom room, bool created, JsonObject m)
		{
			peer.Room = room;
			peer.Actor = room.NextActor++;
			peer.InLobby = false;
			if (m["nick"] != null)
				peer.Nick = (string)m["nick"];
			peer.Props = new PropTable();
			peer.Props.Merge(m["playerProps"] as JsonArray);
			if (room.Players.Count == 0)
				room.Master = peer.Actor;
			JsonObject joined = Event("joined");
			JsonObject info = new JsonObject();
			info["name"] = room.Name;
			info["max"] = room.Max;
			info["open"] = room.Open;
			info["visible"] = room.Visible;
			info["props"] = room.Props.ToArray(null);
			info["lobbyProps"] = new JsonArray(room.LobbyProps.Select(s => (JsonNode)s).ToArray());
			joined["room"] = info;
			joined["actor"] = peer.Actor;
			joined["master"] = room.Master;
			joined["created"] = created;
			joined["players"] = new JsonArray(room.Players.Select(p => (JsonNode)Describe(p)).ToArray());
			JsonObject enter = Event("enter");
			enter["player"] = Describe(peer);
			SendToRoom(room, enter, null);
			room.Players.Add(peer);
			peer.Send(joined);
			foreach (Buffered b in room.Buffer)
				peer.Send(b.Event);
			Log(room.Name + ": " + peer.UserId + " joined as actor " + peer.Actor + " (" + room.Players.Count + " in room, master " + room.Master + ")");
			PushRoomLists();
		}

		private void RemoveFromRoom(Peer peer)
		{
			GameRoom room = peer.Room;
			int actor = peer.Actor;
			room.Players.Remove(peer);
			peer.Room = null;
			peer.Actor = 0;
			if (room.Cleanup)
				room.Buffer.RemoveAll(b => b.Actor == actor);
			if (room.Master == actor)
				room.Master = room.Players.Count == 0 ? 0 : room.Players.Min(p => p.Actor);
			JsonObject ev = Event("leave");
			ev["actor"] = actor;
			ev["master"] = room.Master;
			SendToRoom(room, ev, null);
			Log(room.Name + ": " + peer.UserId + " (actor " + actor + ") left (" + room.Players.Count + " in room, master " + room.Master + ")");
			if (room.Players.Count == 0)
			{
				rooms.Remove(room);
				Log("room '" + room.Name + "' closed");
			}
		}

		private static JsonObject Describe(Peer p)
		{
			JsonObject o = new JsonObject();
			o["actor"] = p.Actor;
			o["nick"] = p.Nick;
			o["userId"] = p.UserId;
			o["props"] = p.Props.ToArray(null);
			return o;
		}

		private void PushRoomLists()
		{
			JsonObject list = null;
			foreach (Peer peer in peers)
			{
				if (!peer.InLobby || peer.Room != null)
					continue;
				if (list == null)
					list = RoomList();
				peer.Send(list);
			}
		}

		private JsonObject RoomList()
		{
			JsonArray list = new JsonArray();
			foreach (GameRoom room in rooms)
			{
				if (!room.Visible)
					continue;
				JsonObject r = new JsonObject();
				r["name"] = room.Name;
				r["count"] = room.Players.Count;
				r["max"] = room.Max;
				r["open"] = room.Open;
				r["visible"] = room.Visible;
				r["props"] = room.Props.ToArray(room.LobbyProps);
				list.Add(r);
			}
			JsonObject ev = Event("rooms");
			ev["list"] = list;
			ev["players"] = peers.Count(p => p.UserId != null);
			ev["inRooms"] = peers.Count(p => p.Room != null);
			return ev;
		}

		private GameRoom FindRoom(string name)
		{
			return rooms.FirstOrDefault(r => r.Name == name);
		}

		private static void SendToRoom(GameRoom room, JsonObject ev, Peer except)
		{
			string text = ev.ToJsonString();
			foreach (Peer p in room.Players)
				if (p != except)
					p.SendText(text);
		}

		private void Fail(Peer peer, string op, short code, string msg)
		{
			JsonObject ev = Event("failed");
			ev["op"] = op;
			ev["code"] = code;
			ev["msg"] = msg;
			peer.Send(ev);
			Log(peer.UserId + ": " + op + " failed: " + msg);
		}

		private int Timestamp { get { return (int)clock.ElapsedMilliseconds; } }

		private static JsonObject Event(string name)
		{
			JsonObject o = new JsonObject();
			o["ev"] = name;
			return o;
		}

		private static string[] Strings(JsonArray list)
		{
			return list == null ? new string[0] : list.Select(n => (string)n).ToArray();
		}

		private static int[] Ints(JsonArray list)
		{
			return list == null ? new int[0] : list.Select(n => (int)n).ToArray();
		}

		private void Log(string text)
		{
			if (!Quiet)
				Console.WriteLine("[PhotonServer] " + text);
		}

		private class Buffered
		{
			public int Actor;
			public JsonObject Event;
			public int[] Views;
		}

		private class GameRoom
		{
			public readonly string Name;
			public int Max;
			public bool Open = true;
			public bool Visible = true;
			public bool Cleanup = true;
			public string[] LobbyProps = new string[0];
			public readonly PropTable Props = new PropTable();
			public readonly List<Peer> Players = new List<Peer>();
			public readonly List<Buffered> Buffer = new List<Buffered>();
			public int NextActor = 1;
			public int Master;

			public GameRoom(string name)
			{
				Name = name;
			}

			public bool IsFull { get { return Max > 0 && Players.Count >= Max; } }
		}

		private class Peer
		{
			public readonly TcpClient Tcp;
			private readonly object writeLock = new object();
			private readonly StreamWriter writer;
			public string UserId;
			public string Nick = string.Empty;
			public bool InLobby;
			public GameRoom Room;
			public int Actor;
			public PropTable Props = new PropTable();
			public readonly HashSet<string> Channels = new HashSet<string>();

			public Peer(TcpClient tcp)
			{
				Tcp = tcp;
				writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false));
			}

			public void Send(JsonObject ev)
			{
				SendText(ev.ToJsonString());
			}

			public void SendText(string text)
			{
				lock (writeLock)
				{
					try
					{
						writer.Write(text);
						writer.Write('\n');
						writer.Flush();
					}
					catch (Exception)
					{
					}
				}
			}

			public void Close()
			{
				try { Tcp.Close(); } catch (Exception) { }
			}
		}
	}

	// Custom properties as the client sent them: [typed key, typed value] pairs, keyed by the key's JSON text.
	internal class PropTable
	{
		private readonly List<string> order = new List<string>();
		private readonly Dictionary<string, JsonNode[]> pairs = new Dictionary<string, JsonNode[]>();

		public void Merge(JsonArray changes)
		{
			if (changes == null)
				return;
			foreach (JsonNode pair in changes)
			{
				JsonNode key = pair[0];
				if (key == null)
					continue;
				string text = key.ToJsonString();
				JsonNode value = pair[1];
				if (value == null)
				{
					if (pairs.Remove(text))
						order.Remove(text);
					continue;
				}
				if (!pairs.ContainsKey(text))
					order.Add(text);
				pairs[text] = new[] { key.DeepClone(), value.DeepClone() };
			}
		}

		// True when every expected key is present with the same typed value; with listedOnly, only the keys the
		// room lists for the lobby can match (as Photon's random matchmaking does).
		public bool Matches(JsonArray expected, string[] listedOnly)
		{
			if (expected == null)
				return true;
			foreach (JsonNode pair in expected)
			{
				JsonNode key = pair[0];
				if (key == null)
					continue;
				if (listedOnly != null && !IsListed(key, listedOnly))
					return false;
				JsonNode[] current;
				if (!pairs.TryGetValue(key.ToJsonString(), out current))
				{
					if (pair[1] == null)
						continue;
					return false;
				}
				string want = pair[1] == null ? "null" : pair[1].ToJsonString();
				if (current[1].ToJsonString() != want)
					return false;
			}
			return true;
		}

		// The pairs (only the listed keys when listedOnly is given) as a fresh JSON array.
		public JsonArray ToArray(string[] listedOnly)
		{
			JsonArray result = new JsonArray();
			foreach (string text in order)
			{
				JsonNode[] pair = pairs[text];
				if (listedOnly != null && !IsListed(pair[0], listedOnly))
					continue;
				result.Add(new JsonArray(pair[0].DeepClone(), pair[1].DeepClone()));
			}
			return result;
		}

		private static bool IsListed(JsonNode key, string[] listed)
		{
			JsonObject o = key as JsonObject;
			if (o == null || (string)o["t"] != "string")
				return false;
			return listed.Contains((string)o["v"]);
		}
	}
}
