/*
 * Checks TopManager against the shared scene: which tops, models, effects, pets and halos end up
 * active, which animator state and skin texture each gets, and where the manager moves itself.
 * Scene state and the animator lists in Scene outlive a test, so the assembly runs tests one at a
 * time and each assertion covers objects the test itself has just set. PlayerLoop.RunFrame drives
 * Update with a fixed frame time, which lets the rotation and pet path tests predict positions and
 * angles.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Through the one scene of the process, as example/Program.cs joins it, one test at a time.
public class TopManagerTests
{
	private TopManager manager = Scene.Build();

	/// <summary>
	/// Every listed accessory is in use; the hundreds digit picks halo, skin or pet, as
	/// TopData_GivesTheHaloSkinAndPetInUse shows.
	/// </summary>
	private static TopData Top(int type, int hunli, int showType, params int[] accessoriesInUse)
	{
		TopData topData = new TopData { type = type, hunli = hunli, showType = showType };
		foreach (int accessory in accessoriesInUse)
		{
			topData.accessoryDatas.Add(new AccessoryData { type = accessory, isUse = true });
		}
		return topData;
	}

	/// <summary>
	/// type counts from 1, so top 1 is toplist[0]; child 2 is the plain top, children 0 and 1 the
	/// models below and from 5000 hunli.
	/// </summary>
	private GameObject Model(int type, int child)
	{
		return manager.toplist[type - 1].transform.GetChild(child).gameObject;
	}

	/// <summary>
	/// An index of -1 matches no object and so asserts that all of them are inactive.
	/// </summary>
	private void AssertOnlyActive(List<GameObject> objects, int index)
	{
		for (int i = 0; i < objects.Count; i++)
		{
			Assert.Equal(i == index, objects[i].activeSelf);
		}
	}

	private void AssertHalo(int index, Vector3 position, Vector3 scale)
	{
		AssertOnlyActive(manager.haloList, index);
		Assert.Equal(position, manager.haloList[index].transform.localPosition);
		Assert.Equal(scale, manager.haloList[index].transform.localScale);
	}

	[Fact]
	public void ShowTopByTopData_ShowsThePlainTopOrTheModelForTheHunli()
	{
		// Show type 0 shows the plain top, not a model, whatever the hunli.
		manager.ShowTopByTopData(Top(1, 100, 0, 101));
		AssertOnlyActive(manager.toplist, 0);
		Assert.True(Model(1, 2).activeSelf);
		Assert.False(Model(1, 0).activeSelf);
		AssertHalo(0, new Vector3(0f, -55f, 0f), new Vector3(0.6f, 0.6f, 1f));
		AssertOnlyActive(manager.petList, -1);

		// 4999 hunli is one below the 5000 where the second model takes over, so model 0 shows,
		// with skin 201 as skin1, halo 103 as haloList[2] and pet 301 as petList[0].
		manager.ShowTopByTopData(Top(2, 4999, 1, 201, 103, 301));
		AssertOnlyActive(manager.toplist, 1);
		Assert.True(Model(2, 0).activeSelf);
		Assert.False(Model(2, 1).activeSelf);
		// The model's second child stays hidden here; GetTopRenderTexture turns it on.
		Assert.False(Model(2, 0).transform.GetChild(1).gameObject.activeSelf);
		Assert.Equal("appear", Scene.danAnimators[1].currentState);
		Assert.Equal("top2_dan_skin1", manager.renderData[1].dan_renderer.material.mainTexture.name);
		AssertHalo(2, new Vector3(0f, -55f, 0f), new Vector3(0.6f, 0.6f, 1f));
		AssertOnlyActive(manager.effectlist, 1);
		AssertOnlyActive(manager.petList, 0);
		Assert.Equal("run", Scene.petAnimators[0].currentState);

		// Top 6 has its model 2 animator one level higher.
		manager.ShowTopByTopData(Top(6, 5000, 1, 202, 102));
		Assert.True(Model(6, 1).activeSelf);
		Assert.Equal("appear", Scene.shouAnimators[5].currentState);
		Assert.Equal("top6_shou_skin2", manager.renderData[5].shou_renderer.material.mainTexture.name);
		Assert.Equal("top6_wuqi_skin2", manager.renderData[5].wuqi_renderer.material.mainTexture.name);
		AssertHalo(1, new Vector3(0f, 40f, 0f), new Vector3(1f, 1f, 1f));
		AssertOnlyActive(manager.effectlist, 0);
		AssertOnlyActive(manager.petList, -1);
	}

	[Fact]
	public void ShowTopModelByTopData_ShowsTheModelWithItsPetWaiting()
	{
		manager.ShowTopModelByTopData(Top(7, 6000, 0, 304));
		AssertOnlyActive(manager.toplist, 6);
		Assert.True(Model(7, 1).activeSelf);
		Assert.False(Model(7, 2).activeSelf);
		AssertOnlyActive(manager.effectlist, 2);
		AssertOnlyActive(manager.petList, 3);
		Assert.Equal("wait", Scene.petAnimators[3].currentState);
		// Waiting pets face 165 degrees and get no iTween, unlike ShowTopByTopData, which sets
		// them running.
		Assert.Equal(new Vector3(0f, 165f, 0f), manager.petList[3].transform.localEulerAngles);
		Assert.Null(manager.petList[3].GetComponent<iTween>());
	}

	[Fact]
	public void ShowTopModeSkinInShop_PreviewsTheSkinAtTheModelsShopOffset()
	{
		manager.ShowTopModeSkinInShop(Top(4, 100, 1), 2);
		Assert.True(Model(4, 0).activeSelf);
		Assert.Equal("show", Scene.danAnimators[3].currentState);
		Assert.Equal("top4_dan_skin2", manager.renderData[3].dan_renderer.material.mainTexture.name);
		// The shop offset depends on the model: the first model of top 4 sits at (-0.4, -0.35,
		// 0.55), the second at (-20, -30, 45).
		Assert.Equal(new Vector3(-0.4f, -0.35f, 0.55f), manager.transform.localPosition);

		manager.ShowTopModeSkinInShop(Top(4, 5000, 1), 1);
		Assert.True(Model(4, 1).activeSelf);
		Assert.Equal("show", Scene.shouAnimators[3].currentState);
		Assert.Equal("top4_shou_skin1", manager.renderData[3].shou_renderer.material.mainTexture.name);
		Assert.Equal(new Vector3(-20f, -30f, 45f), manager.transform.localPosition);
	}

	[Fact]
	public void GetTopRenderTexture_GivesTheModelsTextureOrNull()
	{
		// Below 5000 hunli gives top_d_list[type - 1], from 5000 top_s_list; types 0 and 8 lie
		// outside the seven tops and give null.
		Assert.Same(manager.top_d_list[2], manager.GetTopRenderTexture(3, 100));
		Assert.True(Model(3, 0).transform.GetChild(1).gameObject.activeSelf);
		Assert.Equal("top3_dan_default", manager.renderData[2].dan_renderer.material.mainTexture.name);
		Assert.Equal(new Vector3(0f, 0f, -1000f), manager.transform.localPosition);
		Assert.Same(manager.top_s_list[2], manager.GetTopRenderTexture(3, 5000));
		Assert.Equal("show", Scene.shouAnimators[2].currentState);
		// Only the requested model renders into the texture.
		Assert.False(Model(3, 0).activeSelf);
		manager.GetTopRenderTexture(3, 100);
		Assert.False(Model(3, 1).activeSelf);
		Assert.Null(manager.GetTopRenderTexture(0, 100));
		Assert.Null(manager.GetTopRenderTexture(8, 100));
	}

	[Fact]
	public void AllTopStartAppear_PlaysAppearOnTheActiveModels()
	{
		manager.ShowTopModeSkinInShop(Top(5, 100, 1), 0);
		Scene.shouAnimators[4].Play("show");
		// Only the first model is active, so its animator plays appear while the inactive second
		// model keeps show.
		manager.AllTopStartAppear();
		Assert.Equal("appear", Scene.danAnimators[4].currentState);
		Assert.Equal("show", Scene.shouAnimators[4].currentState);
	}

	[Fact]
	public void HideAllTops_HidesTopsEffectsPetsAndHalos()
	{
		manager.ShowTopByTopData(Top(2, 100, 1, 101, 301));
		manager.HideAllTops();
		foreach (List<GameObject> objects in new[] { manager.toplist, manager.effectlist, manager.petList, manager.haloList })
		{
			AssertOnlyActive(objects, -1);
		}
	}

	[Fact]
	public void Update_TurnsTheModelByTouchInsideTheDragAreaWhileRotationIsOn()
	{
		manager.ShowTopModelByTopData(Top(1, 100, 1));
		Transform model = Model(1, 0).transform;
		// Input is static, so the finally block clears the touches and turns rotation off for
		// later tests.
		Input.SetAxis("Mouse X", 2f);
		try
		{
			// The drag area of a 1280x720 screen is x 388 to 892, y 108 to 612.
			Input.SetTouches(new Touch { phase = TouchPhase.Moved, position = new Vector2(640f, 360f) });
			manager.SetIsCanRotation(false);
			PlayerLoop.RunFrame(0.1f);
			Assert.Equal(0f, model.eulerAngles.y);
			manager.SetIsCanRotation(true);
			PlayerLoop.RunFrame(0.1f);
			// An axis of 2 over one 0.1 s frame turns the model to -15; a touch at x 100 falls
			// outside the drag area and turns it no further.
			Assert.Equal(-15f, model.eulerAngles.y);
			Input.SetTouches(new Touch { phase = TouchPhase.Moved, position = new Vector2(100f, 360f) });
			PlayerLoop.RunFrame(0.1f);
			Assert.Equal(-15f, model.eulerAngles.y);
		}
		finally
		{
			Input.SetTouches();
			manager.SetIsCanRotation(false);
		}
	}

	[Fact]
	public void ShowPetRun_RunsThePetAlongItsPathAndBackToWait()
	{
		manager.ShowTopByTopData(Top(1, 100, 0, 302));
		Transform pet = manager.petList[1].transform;
		Assert.Equal("run", Scene.petAnimators[1].currentState);
		// The path goes 50 along (30, 0, 40), then 60 along +z: 55 by 1.5 s of 3.
		for (int frame = 0; frame < 15; frame++)
		{
			PlayerLoop.RunFrame(0.1f);
		}
		// The path starts at (100, 0, 0), so 55 along it is 5 past (130, 0, 40); the +z step gives
		// an orientation of atan2(0, 60) = 0. Fifteen added 0.1 s steps carry float rounding,
		// hence three decimals.
		Assert.Equal(130f, pet.position.x, 3);
		Assert.Equal(45f, pet.position.z, 3);
		Assert.Equal(0f, pet.eulerAngles.y, 3);
		// Sixteen frames bring elapsed to about 3.1 s, past the 3 s the iTween needs before it
		// snaps the pet to the end, removes itself and sends its completion message.
		for (int frame = 0; frame < 16; frame++)
		{
			PlayerLoop.RunFrame(0.1f);
		}
		Assert.Equal(new Vector3(130f, 0f, 100f), pet.position);
		Assert.Equal("wait", Scene.petAnimators[1].currentState);
		Assert.Equal(new Vector3(0f, 165f, 0f), pet.localEulerAngles);
		Assert.Null(pet.gameObject.GetComponent<iTween>());

		// Pet 3 has no path and runs in place.
		manager.ShowTopByTopData(Top(1, 100, 0, 303));
		Assert.Equal("run", Scene.petAnimators[2].currentState);
		Assert.Null(manager.petList[2].GetComponent<iTween>());
	}

	[Fact]
	public void ShowHalo_PlacesTheHaloForEachShowType()
	{
		manager.ShowHalo(0, 1);
		AssertHalo(0, new Vector3(0f, -55f, 0f), new Vector3(0.6f, 0.6f, 1f));
		manager.ShowHalo(0, 2);
		AssertHalo(0, new Vector3(0f, 40f, 0f), new Vector3(1f, 1f, 1f));
		manager.ShowHalo(0, 3);
		AssertHalo(0, new Vector3(-33f, -75f, 0f), new Vector3(0.6f, 0.6f, 1f));
		manager.ShowHalo(1, 4);
		AssertHalo(1, new Vector3(-40f, -15f, 0f), new Vector3(0.85f, 0.85f, 1f));
		// Another show type keeps the placement it had.
		manager.ShowHalo(0, 5);
		AssertHalo(0, new Vector3(-33f, -75f, 0f), new Vector3(0.6f, 0.6f, 1f));
	}

	[Fact]
	public void Awake_OfASecondTopManagerLeavesInstanceAndItsCachesAlone()
	{
		// RunFrame(0) lets the new component's Awake run before the checks.
		new GameObject("second TopManager").AddComponent<TopManager>();
		PlayerLoop.RunFrame(0f);
		Assert.Same(manager, TopManager.Instance);
		manager.ShowTopByTopData(Top(1, 100, 0));
		Assert.True(Model(1, 2).activeSelf);
	}

	[Fact]
	public void TopData_GivesTheHaloSkinAndPetInUse()
	{
		// Only in-use accessories count: 102 gives halo 2 and 203 skin 3, while the unused 101 and
		// 301 are ignored, leaving pet 0.
		TopData topData = Top(1, 100, 1, 102, 203);
		topData.accessoryDatas.Add(new AccessoryData { type = 101, isUse = false });
		topData.accessoryDatas.Add(new AccessoryData { type = 301, isUse = false });
		Assert.Equal(2, topData.GetHaloType());
		Assert.Equal(3, topData.GetSkinType());
		Assert.Equal(0, topData.GetPetType());
	}
}
