/*
 * Keeps a fixed set of top objects, each with three child models, along with appear effects, pets
 * and halos, and switches which of them are visible for a given TopData or for a type and
 * soul-power value. Awake caches each top's children and Animators by child index, and the show
 * methods look them up by the 1-based type minus one. This means toplist, model1List, model2List,
 * topModList, danAnimList, animatorList, renderData, top_s_list and top_d_list must all line up
 * one-to-one. Update lets a touch drag turn the shown model once SetIsCanRotation(true) has been
 * called.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
public class TopManager : MonoBehaviour {

	#region

	//	~~~~~~~~~~~~~~~~~~~~~~~~~字段定义~~~~~~~~~~~~~~~~~~~~~~~~~
    public List<GameObject> toplist = new List<GameObject>();
    public List<GameObject> effectlist = new List<GameObject>();
    public List<RenderTexture> top_s_list = new List<RenderTexture>();
    public List<RenderTexture> top_d_list = new List<RenderTexture>();
	public List<TopModelRenderData> renderData = new List<TopModelRenderData>();
	public List<GameObject> petList = new List<GameObject>();
	public List<GameObject> haloList = new List<GameObject>();
	private List<GameObject> model1List = new List<GameObject>();//显示模型1的List
	private List<GameObject> model2List = new List<GameObject>();//显示模型2的List
	private List<GameObject> topModList = new List<GameObject>();//显示模型3的List
	private List<Animator> animatorList = new List<Animator>();//模型2的动画列表
	private List<Animator> danAnimList = new List<Animator>();//模型1的动画列表
	private List<Animator> petAnimList = new List<Animator>();//宠物的动画列表
	/// <summary>
	/// Screen area in pixels, set in Start; a drag outside it does not turn the model.
	/// </summary>
	private Rect inputBounds;
	/// <summary>
	/// Stays null while model 3 is shown, which turns off dragging in Update.
	/// </summary>
	private GameObject curShowObj;//当前显示的Top
	/// <summary>
	/// Degrees per unit of the Mouse X axis; an axis value of 2 turns the model 15 degrees.
	/// </summary>
	private float thetaSpeed = 7.5f;
	private bool isRotation;//是否可以进行旋转操作

	//	~~~~~~~~~~~~~~~~~~~~~~~~~属性定义~~~~~~~~~~~~~~~~~~~~~~~~~
	//私有属性
	private int _showHunShouValue = 5000;//显示魂兽的魂力值

	//	~~~~~~~~~~~~~~~~~~~~~~~~~单例定义~~~~~~~~~~~~~~~~~~~~~~~~~
	private static TopManager _instance = null;

	#endregion

	#region

	/// <summary>
	/// 获取实例
	/// </summary>
	/// <value>The instance.</value>
	public static TopManager Instance 
	{
		get
		{
			return _instance;
		}
	}

    //	~~~~~~~~~~~~~~~~~~~~~~~~~属性访问器~~~~~~~~~~~~~~~~~~~~~~~~~
	/// <summary>
	/// 显示魂兽的魂力值访问器
	/// </summary>
	/// <value>The show hun shou value.</value>
	public int showHunShouValue
    {
        get
        {
            return this._showHunShouValue;
        }
    }

	#endregion

	void Awake()
	{
		// Only the first instance fills the caches and becomes Instance. It persists across scene
		// loads, so the lists hold the same objects for the whole session; the copy that a later
		// load of the scene brings is destroyed with its tops.
		if (_instance == null) 
		{
			_instance = this;

			//切换场景时候不删除该游戏物体
			DontDestroyOnLoad (this.gameObject);

			//缓存模型1、模型2
			for(int i = 0; i < toplist.Count; i ++)
			{
				// Relies on a fixed child order under every top: child 0 is model 1, child 1 is
				// model 2 and child 2 is model 3.
				model1List.Add(toplist[i].transform.GetChild(0).gameObject);
				model2List.Add(toplist[i].transform.GetChild(1).gameObject);
				topModList.Add(toplist[i].transform.GetChild(2).gameObject);

				// The top at index 5 keeps its model-2 Animator one level higher than the others,
				// so it uses a shorter child path.
				if(i == 5)
				{
					animatorList.Add(toplist[i].transform.GetChild(1).GetChild(0).gameObject.GetComponent<Animator>());
				}
				else
				{
					animatorList.Add(toplist[i].transform.GetChild(1).GetChild(0).GetChild(0).gameObject.GetComponent<Animator>());
				}
				danAnimList.Add(toplist[i].transform.GetChild(0).GetChild(0).gameObject.GetComponent<Animator>());
			}
			//缓存宠物
			for(int i = 0; i < petList.Count; i ++)
			{
				petAnimList.Add(petList[i].transform.GetChild(0).gameObject.GetComponent<Animator>());
			}
		}
		else
		{
			Destroy(this.gameObject);
		}
	}
	
	void Start () 
	{	
		//设置拖拽的区域
		inputBounds.x = (int)(Camera.main.pixelWidth * 0.5f - Camera.main.pixelHeight * 0.35f); 
		inputBounds.y = Camera.main.pixelHeight * 0.15f; 
		inputBounds.width = Camera.main.pixelHeight * 0.70f; 
		inputBounds.height = Camera.main.pixelHeight * 0.70f;
	}

	//	根据TopData显示Top
	public void ShowTopByTopData(TopData topData)
	{	
		//Top显示的位置
		this.gameObject.transform.localPosition = Vector3.zero;

		// A type outside 1..toplist.Count matches no index, so every top is hidden while pets and
		// halos keep their state.
		for(int i = 0;i < toplist.Count; i ++)
		{
			if(i == (topData.type - 1))
			{
				toplist[i].SetActive(true);
				model1List[i].SetActive(false);
				model2List[i].SetActive(false);
				topModList[i].SetActive(false);

				//旋转，阴影
				if(topData.showType == 0)
				{
					// showType 0 shows model 3 with no drag target and no appear effect, and
					// places the halo as for model 1.
					topModList[i].SetActive(true);
					curShowObj = null;
					// Halo types are 1-based; a type that gives no matching index hides every
					// halo.
					ShowHalo(topData.GetHaloType() - 1, 1);
				}
				else
				{
					//魂力小于5000时候显示模型1
					if(topData.hunli < showHunShouValue)
					{
						model1List[i].SetActive(true);
						danAnimList[i].Play("appear");
						curShowObj = model1List[i];
						curShowObj.transform.eulerAngles = Vector3.zero;
						// Child 1 of a model is hidden for display here and switched on only in
						// GetTopRenderTexture.
						model1List[i].transform.GetChild(1).gameObject.SetActive(false);
						renderData[i].ShowDanByType(topData.GetSkinType());
						ShowHalo(topData.GetHaloType() - 1, 1);
					}
					else//魂力大于5000时候显示模型2
					{
						model2List[i].SetActive(true);
						animatorList[i].Play("appear");
						curShowObj = model2List[i];
						curShowObj.transform.eulerAngles = Vector3.zero;
						model2List[i].transform.GetChild(1).gameObject.SetActive(false);
						renderData[i].ShowShouByType(topData.GetSkinType());
						ShowHalo(topData.GetHaloType() - 1, 2);
					}
					//出现时的特效
					ShowAppearEffect(i);
				}
				//显示+隐藏宠物
				ShowPetWait(topData.GetPetType() - 1);
				// Starts the run on the pet that ShowPetWait has just activated.
				ShowPetRun();
			}
			else
			{
				toplist[i].SetActive(false);
			}
		}
	}

	//	显示模型和边上的宠物
	public void ShowTopModelByTopData(TopData topData)
	{
		//Top显示的位置
		this.gameObject.transform.localPosition = Vector3.zero;
		
		// Works like the non-zero showType path of ShowTopByTopData, except that the pet only
		// waits beside the model and is not sent running.
		for(int i = 0; i < toplist.Count; i ++)
		{
			if(i == (topData.type - 1))
			{
				toplist[i].SetActive(true);
				model1List[i].SetActive(false);
				model2List[i].SetActive(false);
				topModList[i].SetActive(false);

				//魂力小于5000时候显示模型1
				if(topData.hunli < showHunShouValue)
				{
					model1List[i].SetActive(true);
					danAnimList[i].Play("appear");
					curShowObj = model1List[i];
					curShowObj.transform.eulerAngles = Vector3.zero;
					model1List[i].transform.GetChild(1).gameObject.SetActive(false);
					renderData[i].ShowDanByType(topData.GetSkinType());
					ShowHalo(topData.GetHaloType() - 1, 1);
				}
				else//魂力大于5000时候显示模型2
				{
					model2List[i].SetActive(true);
					animatorList[i].Play("appear");
					curShowObj = model2List[i];
					curShowObj.transform.eulerAngles = Vector3.zero;
					model2List[i].transform.GetChild(1).gameObject.SetActive(false);
					renderData[i].ShowShouByType(topData.GetSkinType());
					ShowHalo(topData.GetHaloType() - 1, 2);

				}
				//出现时的特效
				ShowAppearEffect(i);
				//显示边上的宠物
				ShowPetWait(topData.GetPetType() - 1);
			}
			else
			{
				toplist[i].SetActive(false);
			}
		}		
	}

	//	魂兽商店当前Top换皮肤
	public void ShowTopModeSkinInShop(TopData topData, int skinType)
	{
		// Takes skinType from the caller instead of the TopData skin, plays show instead of
		// appear, and moves the whole manager to an offset chosen per model; effects, halos and
		// pets are not touched.
		for(int i = 0;i < toplist.Count; i ++)
		{
			if(i == (topData.type - 1))
			{
				toplist[i].SetActive(true);
				model1List[i].SetActive(false);
				model2List[i].SetActive(false);
				topModList[i].SetActive(false);
				
				//魂力小于5000时候显示模型1
				if(topData.hunli < showHunShouValue)
				{
					this.gameObject.transform.localPosition = new Vector3(-0.4f, -0.35f, 0.55f);
					model1List[i].SetActive(true);
					curShowObj = model1List[i];
					curShowObj.transform.eulerAngles = Vector3.zero;
					model1List[i].transform.GetChild(1).gameObject.SetActive(false);
					renderData[i].ShowDanByType(skinType);
					danAnimList[i].Play("show");
				}
				else//魂力大于5000时候显示模型2
				{
					this.gameObject.transform.localPosition = new Vector3(-20f, -30f, 45f);
					model2List[i].SetActive(true);
					curShowObj = model2List[i];
					curShowObj.transform.eulerAngles = Vector3.zero;
					model2List[i].transform.GetChild(1).gameObject.SetActive(false);
					renderData[i].ShowShouByType(skinType);
					animatorList[i].Play("show");
				}
			}
			else
			{
				toplist[i].SetActive(false);
			}
		}
	}

	//根据index 显示特效
	private void ShowAppearEffect(int index)
	{
		// Effect 0 goes with tops 0, 3 and 5, effect 1 with tops 1, 2 and 4, and effect 2 with any
		// other index, so effectlist needs at least three entries.
		effectlist[0].SetActive(false);
		effectlist[1].SetActive(false);
		effectlist[2].SetActive(false);

		if(index == 0 || index == 3 || index == 5)
		{
			effectlist[0].SetActive(true);
		}
		else if(index == 1 || index == 2 || index == 4)
		{
			effectlist[1].SetActive(true);
		}
		else
		{
			effectlist[2].SetActive(true);
		}
	}

	//根据Top的类型topType取相关的渲染Texture
	public RenderTexture GetTopRenderTexture(int topType, int topHunli)
	{
		//放在当前摄像机后面
		this.gameObject.transform.localPosition = new Vector3(0f, 0f, -1000f);

		// Moves the manager to z -1000 and shows the top with skin 0 and child 1 on, returning the
		// top_d_list entry for model 1 or the top_s_list entry for model 2. Other tops are not
		// hidden, and an unmatched type returns null.
		for(int i = 0; i < toplist.Count; i ++)
		{
			if(i == (topType - 1))
			{
				toplist[i].SetActive(true);
				model1List[i].SetActive(false);
				model2List[i].SetActive(false);
				topModList[i].SetActive(false);

				//魂力小于5000时候显示模型1
				if(topHunli < showHunShouValue)
				{
					model1List[i].SetActive(true);
					danAnimList[i].Play("show");
					model1List[i].transform.GetChild(1).gameObject.SetActive(true);
					renderData[i].ShowDanByType(0);

					return top_d_list[i];
				}
				else//魂力大于5000时候显示模型2
				{
					model2List[i].SetActive(true);
					animatorList[i].Play("show");
					model2List[i].transform.GetChild(1).gameObject.SetActive(true);
					renderData[i].ShowShouByType(0);
					
					return top_s_list[i];
				}
			}
		}
		return null;
	}

	//所有Top开始出现动画
	public void AllTopStartAppear()
	{
		// activeSelf ignores the parent, so a model left switched on under a hidden top is
		// replayed as well.
		for(int i = 0;i < model2List.Count; i ++)
		{
			if(model1List[i].activeSelf)
			{
				danAnimList[i].Play("appear");
			}
			if(model2List[i].activeSelf)
			{
				animatorList[i].Play("appear");
			}
		}
	}

	//	退出登录时，隐藏当前显示的Top，即隐藏所有的
	public void HideAllTops()
	{
		for(int i = 0; i < toplist.Count; i ++)
		{
			toplist[i].SetActive(false);
		}

		effectlist[0].SetActive(false);
		effectlist[1].SetActive(false);
		effectlist[2].SetActive(false);

		HideAllPets();

		HideAllHalos();
	}

	//	设置Top是否可以进行旋转操作
	public void SetIsCanRotation(bool _isRotation)
	{
        // Update also needs curShowObj to be set before a drag has any effect.
        this.isRotation = _isRotation;
	}

	//	宠物等待
	public void ShowPetWait(int petIndex)
	{
		// petIndex is 0-based; -1 or any index past the end hides every pet. The chosen pet is
		// turned to face 165 degrees.
		for(int i = 0;i < petList.Count; i ++)
		{
			if(i == petIndex)
			{
				petList[i].SetActive(true);
				petAnimList[i].Play("wait");
				petList[i].transform.localEulerAngles = new Vector3(0f, 165f, 0f);
			}
			else
			{
				petList[i].SetActive(false);
			}
		}
	}

	//	宠物跑动画
	public void ShowPetRun()
	{
		// Only the first active pet is handled before the loop breaks. Pet 2 plays run in place.
		// Each other pet moves along the iTween path named pet_run_ plus its index over 3 seconds,
		// and no new move starts while the pet still carries an iTween component.
		for(int i = 0;i < petList.Count; i ++)
		{
			if(petList[i].activeSelf)
			{
				if(i != 2)
				{
					if(petList[i].GetComponent<iTween>() == null)
					{
						//轨迹动画
						Hashtable pathAnimaTable = new Hashtable();	
						pathAnimaTable.Add("easeType", iTween.EaseType.linear);
						pathAnimaTable.Add("time", 3f);
						pathAnimaTable.Add("loopType", "none");
						pathAnimaTable.Add("path", iTweenPath.GetPath("pet_run_" + i.ToString()));
						pathAnimaTable.Add("orienttopath", true);
						// When the move ends, iTween calls AnimationEnd on this object by message
						// and passes the pet index.
						pathAnimaTable.Add("oncomplete", "AnimationEnd");
						pathAnimaTable.Add("oncompleteparams", i);
						pathAnimaTable.Add("oncompletetarget", this.gameObject);
						iTween.MoveTo(petList[i], pathAnimaTable);
					}					
				}

				petAnimList[i].Play("run");
				break;
			}
		}
	}

	//移动动画结束回调
	void AnimationEnd(int petIndex)
	{
		// Sends the pet back to wait and to its resting facing once its path move ends; an index
		// out of range is ignored.
		if(petIndex >= 0 && petIndex < petList.Count)
		{
			petAnimList[petIndex].Play("wait");
			
			petList[petIndex].transform.localEulerAngles = new Vector3(0f, 165f, 0f);
		}
		
	}

	//隐藏所有宠物
	public void HideAllPets()
	{
		for(int i = 0; i < petList.Count; i ++)
		{
			petList[i].SetActive(false);
		}
	}

	//	显示光环
	public void ShowHalo(int haloIndex, int showType)
	{
		// showType 1 to 4 each set their own position and scale, matching model 1, model 2 and two
		// other placements; any other value leaves the halo's transform as it was.
		for(int i = 0;i < haloList.Count; i ++)
		{
			if(i == haloIndex)
			{
				haloList[i].SetActive(true);

				if(showType == 1)
				{
					haloList[i].transform.localPosition = new Vector3(0f, -55f, 0f);
					haloList[i].transform.localScale = new Vector3(0.6f, 0.6f, 1f);
				}
				else if(showType == 2)
				{
					haloList[i].transform.localPosition = new Vector3(0f, 40f, 0f);
					haloList[i].transform.localScale = new Vector3(1f, 1f, 1f);
				}
				else if(showType == 3)
				{
					haloList[i].transform.localPosition = new Vector3(-33f, -75f, 0f);
					haloList[i].transform.localScale = new Vector3(0.6f, 0.6f, 1f);
				}
				else if(showType == 4)
				{
					haloList[i].transform.localPosition = new Vector3(-40f, -15f, 0f);
					haloList[i].transform.localScale = new Vector3(0.85f, 0.85f, 1f);
				}
			}
			else
			{
				haloList[i].SetActive(false);
			}
		}

	}

	public void HideAllHalos()
	{
		for(int i = 0;i < haloList.Count; i ++)
		{
            haloList[i].SetActive(false);
		}
	}

	void Update() 
	{
		//可以旋转
		if(curShowObj != null && isRotation)
		{
			//触控
			if(Input.touchCount > 0)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Moved)
				{
					// Only a moving first touch inside inputBounds turns the model about its Y
					// axis, by the Mouse X axis times thetaSpeed with the sign flipped.
					float phi = Input.GetAxis("Mouse X");
					phi *= thetaSpeed;

					if(inputBounds.Contains(Input.GetTouch(0).position))
					{
						curShowObj.transform.Rotate(new Vector3(0f, -phi, 0f));
					}
				}
			}
		}
	}
}
/// <summary>
/// Holds the renderers and skin texture lists of one top and is filled in the Inspector; the skin
/// type indexes each texture list.
/// </summary>
[System.Serializable]
public class TopModelRenderData
{
    public Renderer shou_renderer;
    public Renderer dan_renderer;
    public Renderer wuqi_renderer;

    public List<Texture> shouTextures = new List<Texture>();
    public List<Texture> danTextures = new List<Texture>();
    public List<Texture> wuqiTextures = new List<Texture>();

	//获取相应的魂兽
	public void ShowShouByType(int type)
	{
		// type must not be negative; a type past the end of a list or a null texture leaves that
		// renderer's current texture. Using material gives the renderer its own material instance.
		if (this.shou_renderer != null && type < this.shouTextures.Count && this.shouTextures[type] != null)
		{
			this.shou_renderer.material.mainTexture = this.shouTextures[type];
		} 
		if (this.wuqi_renderer != null && type < this.wuqiTextures.Count && this.wuqiTextures[type] != null)
		{
			this.wuqi_renderer.material.mainTexture = this.wuqiTextures[type];
		} 
	}
	
	//获取相应的魂斗罗
	public void ShowDanByType(int type)
	{
		// Follows the same rules as ShowShouByType, but for the model-1 renderer only.
		if (this.dan_renderer != null && type < this.danTextures.Count && this.danTextures[type] != null)
		{
			this.dan_renderer.material.mainTexture = this.danTextures[type];
		} 
	}
}
