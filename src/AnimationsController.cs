using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads the animation catalogue (Resources/animations.json) and makes a tile per animation.
/// </summary>
public class AnimationsController : MonoBehaviour
{
    public UIAnimSpawner Spawner;
    public GameObject AnimationPrefab;

    List<AnimationXmlInfo> _animations;

    [Serializable]
    class Catalogue
    {
        public List<AnimationXmlInfo> animations;
    }

    protected void Awake()
    {
        _animations = JsonUtility.FromJson<Catalogue>(File.ReadAllText(Application.dataPath + "/Resources/animations.json")).animations;
    }

    /// <summary>
    /// Each tile gets its catalogue entry a frame later, once its own Start has run (a cached pack
    /// is parsed at once, and the parsing needs what Start sets up).
    /// </summary>
    protected IEnumerator Start()
    {
        List<UIAnimController> tiles = new List<UIAnimController>();
        foreach (AnimationXmlInfo info in _animations)
        {
            GameObject tile = Instantiate(AnimationPrefab);
            tile.name = info.Name;
            tile.transform.Find("Name").GetComponent<Text>().text = info.Name;
            UIAnimController ui = tile.GetComponent<UIAnimController>();
            ui.AnimBundleURL = info.UIAnimBundleURL;
            ui.AnimBundleVersionURL = info.AnimBundleVersionURL;
            ui.AnimXmlURL = info.AnimXmlURL;
            ui._animXmlName = info.AnimXmlName;
            Spawner.AddAnim(tile);
            tiles.Add(ui);
        }
        yield return null;
        for (int i = 0; i < tiles.Count; i++)
        {
            _animations[i].Loaded = true;
            tiles[i].SetAnimInfo(_animations[i]);
        }
    }

    public List<AnimationXmlInfo> GetAnimationsInfo()
    {
        return _animations;
    }

    public bool PlayAnim(string name, bool startPreview)
    {
        AnimationXmlInfo info = _animations.Find(a => a.Name == name);
        if (info == null)
            return false;

        GameController.Instance.CurrentSelectedAnimation = info;
        info.UIAnimController.LoadXml();
        if (startPreview)
            GameController.Instance.GenerateAnimation();
        return true;
    }
}
