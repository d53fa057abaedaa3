using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

// Two example processes over the Play Games stand-in, as two players would start them.
public class MatchTests
{
	// Runs both with their inputs on a free port, and gives back what each printed.
	private static string[] Play(string alice, string bob)
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		string[] names = { "Alice", "Bob" };
		string[] inputs = { alice, bob };
		Process[] players = new Process[2];
		Task<string>[] printed = new Task<string>[2];
		for (int i = 0; i < 2; i++)
		{
			ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(Program).Assembly.Location + "\"");
			start.RedirectStandardInput = true;
			start.RedirectStandardOutput = true;
			start.Environment["PLAYGAMES_PORT"] = port.ToString();
			start.Environment["PLAYGAMES_NAME"] = names[i];
			start.Environment["PLAYERPREFS_PATH"] = Path.GetTempFileName();
			start.Environment.Remove("UNITY_RANDOM_SEED");
			players[i] = Process.Start(start);
			printed[i] = players[i].StandardOutput.ReadToEndAsync();
		}
		for (int i = 0; i < 2; i++)
		{
			players[i].StandardInput.Write(inputs[i]);
			players[i].StandardInput.Close();
		}
		for (int i = 0; i < 2; i++) Assert.True(players[i].WaitForExit(60000));
		return new string[] { printed[0].Result, printed[1].Result };
	}

	private static string Repeat(string text, int count)
	{
		return string.Concat(System.Linq.Enumerable.Repeat(text, count));
	}

	[Fact]
	public void QuickMatchIsWonByOneAndEndsOnTheBoard()
	{
		string meet = "wait 0.2\nclick OnCreateRoom\nwait 2\nclick OnRoomStartGame\nwait 1\ntap\n";
		string end = "click OnRequestReGame\nwait 1.5\nclick OnLeaveRoom\nwait 0.5\n";
		// Alice keeps flapping; Bob never flaps and falls.
		string[] printed = Play(
			meet + Repeat("wait 0.3\ntap\n", 30) + "wait 3\n" + end,
			meet + "wait 12\n" + end);
		// Alice sees Bob's bird die before she is told she won.
		Assert.Matches("sound Dead_1[\\s\\S]*sound win", printed[0]);
		Assert.Contains("sound lose", printed[1]);
		foreach (string lines in printed)
		{
			Assert.Contains("state GAME_RESULT", lines);
			Assert.Matches("label Result.Name_[12] ME", lines);
			Assert.Matches("label Result.Name_[12] (Alice|Bob)", lines);
			// The rematch readies the room again, and leaving ends it.
			string[] net = Array.FindAll(lines.Split('\n'), line => line.StartsWith("net "));
			Assert.Equal(2, Array.FindAll(net, line => line == "net NET_READY").Length);
			Assert.Equal("net NET_NONE", net[net.Length - 1]);
		}
	}

	[Fact]
	public void InvitationIsShownAndAccepted()
	{
		string[] printed = Play(
			"wait 0.2\nclick OnInvitation\nwait 4.5\n",
			"wait 3.5\nclick OnInvitationOk\nwait 1.2\n");
		Assert.Contains("popup POPUP_NTF_INVITE_MSG", printed[1]);
		Assert.Contains("popup POPUP_NTF_ROOM_GAME", printed[0]);
		Assert.Contains("popup POPUP_NTF_ROOM_GAME", printed[1]);
	}
}
