/*
 * A weapon tile in the gun shop list shows a weapon sprite with selected and equipped marks and,
 * when pressed, passes its weapon ID to OnClick. ShowWeapons refills a list of these tiles from a
 * pool when the weapon set changes.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global.Weapons;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.GunShop
{
	public class ViewGunContainer : MonoBehaviour, IPointerDownHandler
	{
		public int CurrentGunID;

		public Image GunImage;
		public Image SelectedImage;
		public Image EquppedImage;

		public Action<int> OnClick;
		
		public void OnPointerDown(PointerEventData eventData)
		{
			// OnClick must be assigned before the first press, as ShowWeapons does.
			OnClick.Invoke(CurrentGunID);
		}

		public void SetMarks(bool isSelected, bool isEquipped)
		{
			SelectedImage.gameObject.SetActive(isSelected);
			EquppedImage.gameObject.SetActive(isEquipped);
		}

		/// <summary>
		/// Puts the tiles shown before back into the pool and shows a tile for each weapon, in order,
		/// under the parent.
		/// </summary>
		public static void ShowWeapons(List<ViewGunContainer> tiles, IEnumerable<WeaponConfig> weapons, ViewGunContainer prefab,
			Transform parent, IPoolManager poolManager, Action<int> onClick)
		{
			tiles.ForEach(tile => poolManager.ReturnToPool(tile));
			tiles.Clear();
			foreach (WeaponConfig weapon in weapons)
			{
				ViewGunContainer tile = poolManager.GetFromPool(prefab);
				// Passing false keeps the tile's local layout values instead of its world
				// position.
				tile.transform.SetParent(parent, false);
				// A pooled tile may already sit under the parent, so moving it to the end keeps
				// the tiles in the same order as the weapons.
				tile.transform.SetAsLastSibling();
				tile.CurrentGunID = weapon.ID;
				tile.GunImage.sprite = weapon.Sprite;
				tile.OnClick = onClick;
				// Clears any marks that a reused tile may still show.
				tile.SetMarks(false, false);
				tiles.Add(tile);
			}
		}
	}
}
