// Stand-in for the Pomelo Unity client (pomeloUnityClient.PomeloClient) together with the game's
// server behind it. Nothing connects to any address: requests wait for the operator's answers
// (PomeloServer), and every callback runs on the main thread between frames.
using System;
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

namespace pomeloUnityClient
{
	public class PomeloClient
	{
		/// <summary>Connection state changes: 0 is connected, a negative code is a network failure.</summary>
		public event Action<int, string> netWorkStateEvent;

		internal readonly string url;
		internal bool live = true;
		internal readonly Dictionary<string, List<Action<JsonObject>>> handlers = new Dictionary<string, List<Action<JsonObject>>>();

		public PomeloClient(string url)
		{
			this.url = url;
			PomeloServer.clients.Add(this);
		}

		/// <summary>Reports state 0 (connected) on the next frame.</summary>
		public void init()
		{
			PomeloServer.Later(this, () => RaiseNetWorkState(0, "connected"));
		}

		/// <summary>Sends the request to the server stand-in; cb runs when the operator replies.</summary>
		public void request(string route, string json, Action<JsonObject> cb)
		{
			if (!live) {
				return;
			}
			Debug.Log("server <- " + route + " " + json);
			PomeloServer.Sent.Add((route, json));
			PomeloServer.Request(this, route, cb);
		}

		/// <summary>Registers a handler for the messages the server pushes on route.</summary>
		public void On(string route, Action<JsonObject> cb)
		{
			List<Action<JsonObject>> list;
			if (!handlers.TryGetValue(route, out list)) {
				list = new List<Action<JsonObject>>();
				handlers[route] = list;
			}
			list.Add(cb);
		}

		/// <summary>Closes the client: none of its callbacks runs any more.</summary>
		public void disconnect()
		{
			live = false;
			PomeloServer.Drop(this);
		}

		/// <summary>Simulates a network failure: state -1 on the next frame.</summary>
		public void testError()
		{
			PomeloServer.Later(this, () => RaiseNetWorkState(-1, "test error"));
		}

		internal void RaiseNetWorkState(int code, string text)
		{
			var handler = netWorkStateEvent;
			if (handler != null) {
				handler(code, text);
			}
		}
	}

	/// <summary>
	/// The operator's side of the server stand-in: answers requests, pushes messages and raises
	/// network states on the live clients. Callbacks are queued and run between frames.
	/// </summary>
	public static class PomeloServer
	{
		private class Waiting
		{
			public PomeloClient client;
			public string route;
			public Action<JsonObject> cb;
		}

		/// <summary>Every request sent, in order, as (route, json).</summary>
		public static readonly List<(string route, string json)> Sent = new List<(string route, string json)>();

		internal static readonly List<PomeloClient> clients = new List<PomeloClient>();
		private static readonly List<Waiting> waiting = new List<Waiting>();
		private static readonly List<(string route, JsonObject data)> kept = new List<(string route, JsonObject data)>();
		private static readonly List<(PomeloClient client, Action call)> queue = new List<(PomeloClient client, Action call)>();

		static PomeloServer()
		{
			Engine.BetweenFrames += RunQueued;
			Engine.Resetting += Reset;
		}

		/// <summary>Answers the oldest waiting request on route, or, when none waits, the next one sent.</summary>
		public static void Reply(string route, string json)
		{
			var data = JsonObject.Parse(json);
			var request = waiting.Find(w => w.route == route);
			if (request == null) {
				kept.Add((route, data));
				return;
			}
			waiting.Remove(request);
			Later(request.client, () => request.cb(data));
		}

		/// <summary>Calls the handlers that live clients registered with On for route.</summary>
		public static void Push(string route, string json)
		{
			JsonObject.Parse(json);
			foreach (var client in clients) {
				List<Action<JsonObject>> list;
				if (client.handlers.TryGetValue(route, out list)) {
					foreach (var handler in list.ToArray()) {
						var data = JsonObject.Parse(json);
						Later(client, () => handler(data));
					}
				}
			}
		}

		/// <summary>Raises netWorkStateEvent(code, text) on live clients.</summary>
		public static void Net(int code, string text)
		{
			foreach (var client in clients) {
				var target = client;
				Later(target, () => target.RaiseNetWorkState(code, text));
			}
		}

		/// <summary>Forgets every client, request, kept reply and queued callback.</summary>
		public static void Reset()
		{
			foreach (var client in clients) {
				client.live = false;
			}
			clients.Clear();
			waiting.Clear();
			kept.Clear();
			queue.Clear();
			Sent.Clear();
		}

		internal static void Request(PomeloClient client, string route, Action<JsonObject> cb)
		{
			int index = kept.FindIndex(k => k.route == route);
			if (index >= 0) {
				var data = kept[index].data;
				kept.RemoveAt(index);
				Later(client, () => cb(data));
				return;
			}
			waiting.Add(new Waiting { client = client, route = route, cb = cb });
		}

		internal static void Drop(PomeloClient client)
		{
			clients.Remove(client);
			waiting.RemoveAll(w => w.client == client);
			queue.RemoveAll(q => q.client == client);
		}

		internal static void Later(PomeloClient client, Action call)
		{
			if (client.live) {
				queue.Add((client, call));
			}
		}

		/// <summary>Runs the callbacks queued before this point; those they queue run next time.</summary>
		private static void RunQueued()
		{
			var due = queue.ToArray();
			queue.Clear();
			foreach (var item in due) {
				if (!item.client.live) {
					continue;
				}
				try {
					item.call();
				} catch (Exception e) {
					Debug.LogException(e);
				}
			}
		}
	}
}
