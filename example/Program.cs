/*
 * Main picks one of two commands by checking the arguments; anything else prints the usage and
 * returns 1. `top` fills a TopData from the numbers and shows it through the TopManager that
 * Scene.Build makes once. It prints the visible state, runs 35 frames, and prints again. `request`
 * converts each field=value pair to a long, a bool or a string, then encodes a C2S request with an
 * rpc whose host is S2C and prints the packed bytes in hex. A second rpc with the schemas swapped
 * decodes those bytes, and a SprotoException from either side returns 1.
 */
using Sproto;
using UnityEngine;

// The host's part, to try the code from a shell: `top` shows a top as a scene of the game would,
// `request` sends a C2S request to a stand-in server peer.
public static class Program
{
	private const string Usage = "usage: top <type> <hunli> <showType> [accessory types in use ...]\n"
		+ "       request <protocol> [field=value ...]";

	public static int Main(string[] args)
	{
		int number;
		// Three numbers after `top` are required, and every argument after the command must parse
		// as an int; number only receives TryParse's result.
		if (args.Length >= 4 && args[0] == "top" && args.Skip(1).All(arg => int.TryParse(arg, out number)))
		{
			return Top(args.Skip(1).Select(int.Parse).ToArray());
		}
		// The protocol name is not checked here: an unknown one throws SprotoException inside
		// Request, which the catch turns into exit code 1.
		if (args.Length >= 2 && args[0] == "request" && args.Skip(2).All(arg => arg.Contains('=')))
		{
			return Request(args[1], args.Skip(2));
		}
		Console.Error.WriteLine(Usage);
		return 1;
	}

	private static int Top(int[] numbers)
	{
		TopData topData = new TopData();
		topData.type = numbers[0];
		topData.hunli = numbers[1];
		topData.showType = numbers[2];
		foreach (int type in numbers.Skip(3))
		{
			topData.accessoryDatas.Add(new AccessoryData { type = type, isUse = true });
		}
		TopManager manager = Scene.Build();
		manager.ShowTopByTopData(topData);
		Print(manager);
		// 35 frames of 0.1 s give the Update methods 3.5 s of Time.deltaTime in all.
		for (int frame = 0; frame < 35; frame++)
		{
			PlayerLoop.RunFrame(0.1f);
		}
		Console.WriteLine("3.5 s later:");
		Print(manager);
		return 0;
	}

	private static void Print(TopManager manager)
	{
		string[] models = { "model 1", "model 2", "plain top" };
		for (int i = 0; i < manager.toplist.Count; i++)
		{
			Transform top = manager.toplist[i].transform;
			if (!top.gameObject.activeSelf)
			{
				continue;
			}
			// Children 0 to 2 are model 1, model 2 and the plain top, in the order Scene adds
			// them; only the two models have animators.
			for (int model = 0; model < 3; model++)
			{
				if (top.GetChild(model).gameObject.activeSelf)
				{
					Animator animator = model == 0 ? Scene.danAnimators[i] : model == 1 ? Scene.shouAnimators[i] : null;
					Console.WriteLine("top " + (i + 1) + ": " + models[model] + (animator == null ? "" : " playing " + animator.currentState));
				}
			}
			TopModelRenderData data = manager.renderData[i];
			Console.WriteLine("  textures: shou " + Name(data.shou_renderer) + ", dan " + Name(data.dan_renderer) + ", wuqi " + Name(data.wuqi_renderer));
		}
		Console.WriteLine("effect: " + Active(manager.effectlist, i => "effectlist[" + i + "]"));
		Console.WriteLine("halo: " + Active(manager.haloList, i => (i + 1) + " at " + manager.haloList[i].transform.localPosition + " scale " + manager.haloList[i].transform.localScale));
		Console.WriteLine("pet: " + Active(manager.petList, i => (i + 1) + " " + Scene.petAnimators[i].currentState + " at " + manager.petList[i].transform.position + " angles " + manager.petList[i].transform.localEulerAngles));
	}

	private static string Name(Renderer renderer)
	{
		return renderer.material.mainTexture == null ? "none" : renderer.material.mainTexture.name;
	}

	// The active objects of the list, each as describe tells, or "none".
	private static string Active(List<GameObject> objects, Func<int, string> describe)
	{
		List<string> active = new List<string>();
		for (int i = 0; i < objects.Count; i++)
		{
			if (objects[i].activeSelf)
			{
				active.Add(describe(i));
			}
		}
		return active.Count == 0 ? "none" : string.Join("; ", active);
	}

	// The client's rpc makes the request with session 1; a stand-in server peer, the same library
	// with the schemas the other way round, dispatches it.
	private static int Request(string protocol, IEnumerable<string> fields)
	{
		Dictionary<string, object> args = new Dictionary<string, object>();
		foreach (string field in fields)
		{
			// The count of 2 keeps later '=' signs in the value: "name=a=b" gives key name and
			// value "a=b".
			string[] pair = field.Split('=', 2);
			long number;
			// "id=7" becomes long 7 and "ok=true" a bool; "x=07a" stays a string, so Encode
			// rejects it for an integer field.
			args[pair[0]] = long.TryParse(pair[1], out number) ? number : pair[1] == "true" || pair[1] == "false" ? pair[1] == "true" : pair[1];
		}
		try
		{
			SprotoMgr c2s = SprotoParser.Parse(C2S.c2s);
			SprotoMgr s2c = SprotoParser.Parse(S2C.s2c);
			byte[] data = new SprotoRpc(s2c, c2s).Request(protocol, args, 1);
			Console.WriteLine(string.Join(" ", data.Select(b => b.ToString("X2"))));
			// This peer's host is C2S, so the header's type tag resolves among C2S's protocols and
			// the body decodes as that protocol's request.
			RpcMessage message = new SprotoRpc(c2s, s2c).Dispatch(data);
			Console.WriteLine("peer got request " + message.name + ", session " + message.session);
			foreach (KeyValuePair<string, object> pair in message.body)
			{
				Console.WriteLine("  " + pair.Key + " = " + pair.Value);
			}
			return 0;
		}
		catch (SprotoException e)
		{
			Console.Error.WriteLine(e.Message);
			return 1;
		}
	}
}
