// The Photon server stand-in's relay rules, tested at the server with raw protocol clients (one JSON object per line).
using System;
using System.IO;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using Xunit;

public class PhotonRelayTests : IDisposable
{
	private readonly PhotonServer.Server server = new PhotonServer.Server(0) { Quiet = true }.Start();

	public void Dispose()
	{
		server.Stop();
	}

	// One connection speaking the wire protocol directly.
	private class Raw : IDisposable
	{
		private readonly TcpClient tcp;
		private readonly StreamReader reader;
		private readonly StreamWriter writer;

		public Raw(int port, string userId)
		{
			tcp = new TcpClient("127.0.0.1", port);
			tcp.ReceiveTimeout = 5000;
			reader = new StreamReader(tcp.GetStream());
			writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true, NewLine = "\n" };
			Send("{\"op\":\"hello\",\"userId\":\"" + userId + "\",\"nick\":\"" + userId + "\"}");
			Next("welcome");
		}

		public void Send(string json)
		{
			writer.WriteLine(json);
		}

		// The next event of that kind (others before it are skipped).
		public JsonObject Next(string ev)
		{
			while (true)
			{
				JsonObject m = (JsonObject)JsonNode.Parse(reader.ReadLine());
				if ((string)m["ev"] == ev)
					return m;
			}
		}

		public void Dispose()
		{
			tcp.Close();
		}
	}

	private static string Rpc(string target, string method)
	{
		return "{\"op\":\"rpc\",\"target\":\"" + target + "\",\"actor\":0,\"buffered\":false,\"view\":7,\"method\":\"" + method + "\",\"args\":[]}";
	}

	[Fact]
	public void PropertyChangeReachesTheOtherClient()
	{
		using (Raw a = new Raw(server.Port, "a"))
		using (Raw b = new Raw(server.Port, "b"))
		{
			a.Send("{\"op\":\"create\",\"room\":\"t1\",\"max\":6}");
			a.Next("joined");
			b.Send("{\"op\":\"join\",\"room\":\"t1\"}");
			b.Next("joined");
			a.Send("{\"op\":\"roomProps\",\"props\":[[{\"t\":\"string\",\"v\":\"bank\"},{\"t\":\"int\",\"v\":500}]]}");
			JsonArray pair = (JsonArray)b.Next("roomProps")["props"][0];
			Assert.Equal("bank", (string)pair[0]["v"]);
			Assert.Equal("int", (string)pair[1]["t"]);
			Assert.Equal(500, (int)pair[1]["v"]);
			a.Send("{\"op\":\"playerProps\",\"actor\":1,\"props\":[[{\"t\":\"string\",\"v\":\"seat\"},{\"t\":\"int\",\"v\":3}]]}");
			JsonObject playerProps = b.Next("playerProps");
			Assert.Equal(1, (int)playerProps["actor"]);
			Assert.Equal(3, (int)playerProps["props"][0][1]["v"]);
		}
	}

	[Fact]
	public void RpcToMasterClientReachesOnlyTheMaster()
	{
		using (Raw a = new Raw(server.Port, "a"))
		using (Raw b = new Raw(server.Port, "b"))
		using (Raw c = new Raw(server.Port, "c"))
		{
			a.Send("{\"op\":\"create\",\"room\":\"t2\"}");
			Assert.Equal(1, (int)a.Next("joined")["master"]);
			b.Send("{\"op\":\"join\",\"room\":\"t2\"}");
			b.Next("joined");
			c.Send("{\"op\":\"join\",\"room\":\"t2\"}");
			c.Next("joined");
			c.Send(Rpc("master", "ToMaster"));
			c.Send(Rpc("others", "ToOthers"));
			Assert.Equal("ToMaster", (string)a.Next("rpc")["method"]);
			Assert.Equal("ToOthers", (string)a.Next("rpc")["method"]);
			JsonObject first = b.Next("rpc");
			Assert.Equal("ToOthers", (string)first["method"]);
			Assert.Equal(3, (int)first["sender"]);
		}
	}

	[Fact]
	public void MasterPassesOnWhenItLeaves()
	{
		using (Raw a = new Raw(server.Port, "a"))
		using (Raw b = new Raw(server.Port, "b"))
		using (Raw c = new Raw(server.Port, "c"))
		{
			a.Send("{\"op\":\"create\",\"room\":\"t3\"}");
			a.Next("joined");
			b.Send("{\"op\":\"join\",\"room\":\"t3\"}");
			b.Next("joined");
			c.Send("{\"op\":\"join\",\"room\":\"t3\"}");
			c.Next("joined");
			a.Send("{\"op\":\"leave\"}");
			JsonObject left = c.Next("leave");
			Assert.Equal(1, (int)left["actor"]);
			Assert.Equal(2, (int)left["master"]);
			c.Send(Rpc("master", "ToMaster"));
			Assert.Equal("ToMaster", (string)b.Next("rpc")["method"]);
		}
	}
}
