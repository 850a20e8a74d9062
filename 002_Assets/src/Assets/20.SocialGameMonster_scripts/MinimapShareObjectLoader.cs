/*
 * Loads a list of prefabs and one texture from the minimap bundle for the given name. Each load
 * reports through its own ISubscriber interface and sets a flag. When both flags are set, every
 * prefab is instantiated and gets the texture and shaders down its hierarchy. The result array, in
 * prefab order, goes to the subscriber registered under ID.
 */
using BriteVel;
using UnityEngine;
using UnityEngine.Assertions;

/// <summary>
/// 
/// Minimap用バンドルから共通オブジェクトとUVテクスチャを読み込んで渡す
/// 渡されたデータはObject or Texture 
/// </summary>
public class MinimapShareObjectLoader : ISubscriber<Texture2D[], int>, ISubscriber<Object[], int>
{
	private bool loadTexFlg;
	private bool loadObjFlg;

	private Texture2D[] loadTextures;
	private Object[] loadObjects;
	private int loadID;

	private PublisherSingle<GameObject[]> publisher = new PublisherSingle<GameObject[]>();

	public MinimapShareObjectLoader(string bundleName, string[] objectNames, string TextureName ,ISubscriber<GameObject[], int> subscribe, int ID)
	{
		loadTexFlg = false;
		loadObjFlg = false;

		this.loadID = ID;
		// Both loads pass 0 as their number; the handlers ignore it.
		BriteVel.Asset.LoaderAssetBundleAndResourceInside<Object>.Build(Settings.ResourcePath.GetBundle(Settings.ResourcePath.AmazonFolders.MiniMapObject, Settings.ResourcePath.BundleName.minimap_ + bundleName, Settings.ResourcePath.Tag.msh), objectNames, this, 0).Load();
		BriteVel.Asset.LoaderAssetBundleAndResourceInside<Texture2D>.Build(Settings.ResourcePath.GetBundle(Settings.ResourcePath.AmazonFolders.MiniMapTextures, Settings.ResourcePath.BundleName.minimap_ + bundleName, Settings.ResourcePath.Tag.tx), new string[] { TextureName }, this, 0).Load();

		publisher.Add(subscribe, ID);
	}

	void ISubscriber<Object[], int>.Event(Object[] eventData, int num)
	{
		loadObjects = eventData;
		loadObjFlg = true;

		LoadObjSetting();
	}

	void ISubscriber<Texture2D[], int>.Event(Texture2D[] eventData, int num)
	{
		loadTextures = eventData;
		loadTexFlg = true;

		LoadObjSetting();
	}

	private void LoadObjSetting()
	{
		// Runs once both loads have arrived, in either order.
		if (!loadTexFlg || !loadObjFlg)
		{
			return;
		}

		//情報が格納されたGameObjectを置いておく。
		GameObject[] setObjects = new GameObject[loadObjects.Length];

		for (int i = 0; i < setObjects.Length; i++)
		{
			setObjects[i] = BuildInstance(loadObjects[i]);

			// Only the first loaded texture is used for every object.
			SetTexture(setObjects[i], loadTextures[0], MaterialPool.GetShader(MaterialPool.Type.Texture), true);
		}

		PublishEvent(setObjects);
	}

    /// <summary>
    /// オブジェクトを受け取ってインスタンス化して返す。
    /// </summary>
    /// <returns></returns>
    /// <param name="obj">Obj.</param>
    private GameObject BuildInstance(Object obj)
	{
		// A loaded object that is not a GameObject throws InvalidCastException here.
		GameObject target = (GameObject)obj;
		GameObject instance = UnityEngine.Object.Instantiate(target);
		
		return instance;
	}

	/// <summary>
	/// OBJCLASSとVERTEXTUREをアタッチさせる。
	/// </summary>
	private void SetTexture(UnityEngine.GameObject gameObject, UnityEngine.Texture2D setTexture, UnityEngine.Shader shader, bool needSetChildrens = true)
	{
		if (gameObject == null)
		{
			return;
		}

		//メインテクスチャとシェーダーを変更
		if (gameObject.GetComponent<Renderer>())
		{
			// Editing sharedMaterial changes the material for every renderer that shares it.
			UnityEngine.Material sharedMaterial = gameObject.GetComponent<Renderer>().sharedMaterial;

			if(sharedMaterial.name == "Sprites-Default")
			{
				UnityEngine.Debug.Log(sharedMaterial.name);
				UnityEngine.Debug.Log(shader.name);
				UnityEngine.Debug.Log(gameObject.name);
			}
			sharedMaterial.shader = shader;
			sharedMaterial.mainTexture = setTexture;
		}

		//子供も渡す場合はここで
		if (!needSetChildrens)
		{
			return;
		}

		foreach (Transform childGameObject in gameObject.transform)
		{
			// Children named light get the AddAlpha shader, shadow children get Multiply, and
			// others inherit the parent's shader. The chosen shader is passed on to descendants.
			if (childGameObject.gameObject.name == "light" || childGameObject.gameObject.name == "Light")
			{
				SetTexture(childGameObject.gameObject, setTexture, MaterialPool.GetShader(MaterialPool.Type.AddAlpha), needSetChildrens);
			}
			else if (childGameObject.gameObject.name == "shadow" || childGameObject.gameObject.name == "Shadow")
			{
				SetTexture(childGameObject.gameObject, setTexture, MaterialPool.GetShader(MaterialPool.Type.Multiply), needSetChildrens);
			}
			else
			{
				SetTexture(childGameObject.gameObject, setTexture, shader, needSetChildrens);
			}
		}
	}

	/// <summary>
	/// 処理が完了したら読み込んだGameObjectの情報を渡す。
	/// </summary>
	public void PublishEvent(GameObject[] gameObjects)
	{
		// Delivers the instances to every subscriber added in the constructor.
		publisher.Send(gameObjects);
	}
}
