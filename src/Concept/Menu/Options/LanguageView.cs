/*
 * Popup that lists languages as pooled rows. Each DrawLanguageItem call takes a row from the pool
 * and records it in two dictionaries that map row to language type and back. A click maps the row
 * back to its type for the options controller, and SetSelectedLanguage moves the single selection
 * mark. Close returns every drawn row to the pool and clears both maps.
 */
using System.Collections.Generic;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global.Localization;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.Options
{
  public class LanguageView : BaseView, ILanguageView
  {
    public RectTransform ContentPlace;
    public LanguageItem LanguageItemPrefab;

    [Inject]
    private IOptionsUIController controller;
    [Inject]
    private IPoolManager poolManager;

    private LanguageItem currentSelectedItem;

    /// <summary>
    /// Both maps are filled and cleared together. Dictionary.Add throws on a duplicate key, so
    /// drawing the same language twice before Close fails.
    /// </summary>
    private readonly Dictionary<LanguageItem, LanguageType> itemToType = new Dictionary<LanguageItem, LanguageType>();
    private readonly Dictionary<LanguageType, LanguageItem> typeToItem = new Dictionary<LanguageType, LanguageItem>();

    public override void Close()
    {
      base.Close();
      DeInit();
    }

    public override IUIController GetCurrrentController() { return null; }

    public override ViewType GetViewType() { return ViewType.PopUp; }

    public void DrawLanguageItem(LanguageType languageType, string languageName, Font font)
    {
      var item = poolManager.GetFromPool(LanguageItemPrefab);
      item.transform.SetParent(ContentPlace);
      item.transform.localScale = Vector3.one;
      item.transform.localPosition = Vector3.zero;
      item.Init(this, languageName, font);
      itemToType.Add(item, languageType);
      typeToItem.Add(languageType, item);
    }

    public void SetSelectedLanguage(LanguageType languageType)
    {
      if (currentSelectedItem != null)
      {
        currentSelectedItem.SetSelectedItemStatus(false);
      }
      // The indexer throws KeyNotFoundException for a language that has not been drawn.
      var currentItem = typeToItem[languageType];
      currentItem.SetSelectedItemStatus(true);
      // Remembered so the next selection can clear this row's mark.
      currentSelectedItem = currentItem;
    }

    public void LanguageItemClick(LanguageItem item)
    {
      controller.LanguageChangeClicked(itemToType[item]);
    }

    public void CloseClick()
    {
      Close();
    }

    private void DeInit()
    {
      // Iterates itemToType, which holds every drawn row once, before both maps are cleared.
      foreach (var itemPair in itemToType)
      {
        poolManager.ReturnToPool(itemPair.Key);
      }
      itemToType.Clear();
      typeToItem.Clear();
    }
  }
}
