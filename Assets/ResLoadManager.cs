/*
 * Loads UI sprites and textures from Resources paths built from the folder constants, through one
 * lazily created shared instance. Sprites are cached by path. LoadImg first asks ResUpdate.loadImg
 * and falls back to the cached Resources load only on a null result.
 */
using UnityEngine;
using System.Collections.Generic;
using Rtools;

public class ResLoadManager {
	private static ResLoadManager ins_ = null;
	public static ResLoadManager instance
	{
		get{
			// The instance is created on first access and kept for the rest of the run.
			if (ins_ == null) {
				ins_ = new ResLoadManager();
			}
			return ins_;
		}
	}

	Dictionary<string,Sprite> spDic= new Dictionary<string,Sprite>();

	public const string SHOP_BOX = "Texture/UI/Shop/";
	const string HEAD_ICON = "Texture/UI/Public/Head/";
	public const string GRID_RECT = "Texture/UI/Public/Grid/";
	public const string WEAPON_ICON = "Texture/UI/Weapon/";
	public const string RES_ICON = "Texture/UI/Public/ResIcon/";
	public const string HERO_RECT = "Texture/UI/Hero/";
	public const string UNION_ICON = "Texture/UI/Public/Union/";
	public const string NUMBER = "Texture/UI/Public/Number/";
	public const string LADDER = "Texture/UI/Public/TianTi/";
	public const string PROP_ICON = "Texture/UI/Public/PropIcon/";

	public const string WEAPON_TEXTURE = "Texture/Charater/Weapon/";


	public const string EQUIPMENT_PREFAB = "Prefab/Equipment/";
	public const string WEAPON_PREFAB = "Prefab/Weapon/";
	public const string PET_PREFAB = "Prefab/Pet/";
	public const string SCENE_PREFAB = "Prefab/Scene/";
	public const string OBSTACLE_PREFAB = "Prefab/Obs_Prop_Monster/";
	public const string EQUIP_EFFECT_PREFAB = "Prefab/Effect/EquipBack/";
	public Sprite LoadImg(string url)
	{
		Sprite sp = ResUpdate.loadImg (url);
		if (sp == null) {
			sp = LoadSprite (url);	
		}
		return sp;
	}
	public Texture LoadTexture(string url)
	{
		// Textures bypass the sprite cache and load on each call; a path that is not a Texture
		// yields null through the as cast.
		return Resources.Load (url) as Texture;
	}
	public Sprite LoadHeadIcon(string head)
	{
		return LoadSprite (HEAD_ICON + head);
	}
	Sprite LoadSprite(string url){
		// A missing key or a cached null both trigger a new Resources.Load. A path that failed to
		// load is therefore tried again on each request, and a destroyed sprite, which Unity
		// compares equal to null, is reloaded.
		if (!spDic.ContainsKey (url) || spDic[url]==null) {
			spDic [url] = Resources.Load<Sprite> (url);
		}
		return spDic [url];
	}
}
