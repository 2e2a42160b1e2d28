using UnityEngine;

// What the engine would load from the scene, built in code: the main camera and TopManager's
// GameObject with its tops, effects, render textures, render data, pets with their paths, and halos.
// The engine's state is one per process, so the scene is built once.
public static class Scene
{
	public static TopManager manager;
	// The animators as TopManager's Awake finds them, by toplist and petList index.
	public static List<Animator> danAnimators = new List<Animator>();
	public static List<Animator> shouAnimators = new List<Animator>();
	public static List<Animator> petAnimators = new List<Animator>();

	public static TopManager Build()
	{
		if (manager != null)
		{
			return manager;
		}
		Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
		camera.pixelWidth = 1280;
		camera.pixelHeight = 720;
		GameObject root = new GameObject("TopManager");
		manager = root.AddComponent<TopManager>();
		for (int i = 0; i < 7; i++)
		{
			string top = "top" + (i + 1);
			GameObject topObject = Child(root, top);
			// Child 0 is model 1, child 1 model 2, child 2 the plain top.
			GameObject model1 = Child(topObject, "model1");
			GameObject dan = Child(model1, "dan");
			danAnimators.Add(dan.AddComponent<Animator>());
			Child(model1, "render camera").AddComponent<Camera>();
			GameObject model2 = Child(topObject, "model2");
			GameObject shou = Child(model2, "shou");
			// Top 6 has its animator one level higher, as Awake expects.
			GameObject shouAnimated = i == 5 ? shou : Child(shou, "body");
			shouAnimators.Add(shouAnimated.AddComponent<Animator>());
			Child(model2, "render camera").AddComponent<Camera>();
			Child(topObject, "top");
			manager.toplist.Add(topObject);
			manager.top_d_list.Add(new RenderTexture { name = top + "_d" });
			manager.top_s_list.Add(new RenderTexture { name = top + "_s" });

			TopModelRenderData data = new TopModelRenderData();
			data.dan_renderer = dan.AddComponent<Renderer>();
			data.shou_renderer = shouAnimated.AddComponent<Renderer>();
			data.wuqi_renderer = Child(shou, "wuqi").AddComponent<Renderer>();
			foreach (string texture in new string[] { "default", "skin1", "skin2" })
			{
				data.danTextures.Add(new Texture { name = top + "_dan_" + texture });
				data.shouTextures.Add(new Texture { name = top + "_shou_" + texture });
				data.wuqiTextures.Add(new Texture { name = top + "_wuqi_" + texture });
			}
			manager.renderData.Add(data);
		}
		for (int i = 0; i < 3; i++)
		{
			// An appear effect shows only when TopManager shows it.
			manager.effectlist.Add(Child(root, "appear effect " + i));
			manager.effectlist[i].SetActive(false);
		}
		for (int i = 0; i < 4; i++)
		{
			GameObject pet = Child(root, "pet" + (i + 1));
			petAnimators.Add(Child(pet, "body").AddComponent<Animator>());
			manager.petList.Add(pet);
			// Pet 3 (index 2) runs in place and has no path.
			if (i != 2)
			{
				iTweenPath path = Child(root, "pet_run_" + i).AddComponent<iTweenPath>();
				path.pathName = "pet_run_" + i;
				path.nodes.Add(new Vector3(100f * i, 0f, 0f));
				path.nodes.Add(new Vector3(100f * i + 30f, 0f, 40f));
				path.nodes.Add(new Vector3(100f * i + 30f, 0f, 100f));
				pet.transform.position = path.nodes[0];
			}
		}
		for (int i = 0; i < 3; i++)
		{
			manager.haloList.Add(Child(root, "halo" + (i + 1)));
		}
		// The scene's first frame awakes and starts what it holds.
		PlayerLoop.RunFrame(0f);
		return manager;
	}

	private static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}
}
