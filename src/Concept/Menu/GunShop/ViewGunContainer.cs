using System;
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
		
		/// <summary>
		/// Fires on press rather than release, passing this tile's weapon id; OnClick must be
		/// assigned before the first press.
		/// </summary>
		public void OnPointerDown(PointerEventData eventData)
		{
			OnClick.Invoke(CurrentGunID);
		}
	}
}
