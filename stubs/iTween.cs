// Replacement for the iTween plug-in, which no registry here serves: MoveTo along a path at an even
// speed (linear, no loop), as TopManager.ShowPetRun calls it, and iTweenPath's named paths.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear
	}

	private Hashtable args;
	private float elapsed;

	// Adds an iTween to the target that moves it along args["path"] in args["time"] seconds.
	public static void MoveTo(GameObject target, Hashtable args)
	{
		target.AddComponent<iTween>().args = args;
	}

	void Update()
	{
		Vector3[] path = (Vector3[])args["path"];
		float time = (float)args["time"];
		elapsed += Time.deltaTime;
		if (elapsed < time)
		{
			float length = 0f;
			for (int i = 1; i < path.Length; i++)
			{
				length += (path[i] - path[i - 1]).magnitude;
			}
			// How far along the path the target is by now.
			float left = length * elapsed / time;
			for (int i = 1; i < path.Length; i++)
			{
				Vector3 step = path[i] - path[i - 1];
				if (left <= step.magnitude || i == path.Length - 1)
				{
					transform.position = path[i - 1] + step * (left / step.magnitude);
					if (Equals(args["orienttopath"], true))
					{
						transform.eulerAngles = new Vector3(0f, (float)(Math.Atan2(step.x, step.z) * 180.0 / Math.PI), 0f);
					}
					return;
				}
				left -= step.magnitude;
			}
		}
		transform.position = path[path.Length - 1];
		Destroy(this);
		((GameObject)args["oncompletetarget"]).SendMessage((string)args["oncomplete"], args["oncompleteparams"]);
	}
}

// A path of nodes that iTween follows, registered by its name when it awakes.
public class iTweenPath : MonoBehaviour
{
	public string pathName;
	public List<Vector3> nodes = new List<Vector3>();
	private static Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>();

	void Awake()
	{
		paths[pathName] = this;
	}

	// The nodes of the path of that name; null for a name that no path has.
	public static Vector3[] GetPath(string requestedName)
	{
		iTweenPath path;
		return paths.TryGetValue(requestedName, out path) ? path.nodes.ToArray() : null;
	}
}
