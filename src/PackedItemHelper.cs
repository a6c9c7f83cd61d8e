/*
 * Small component that puts an icon and a label onto one packed item's Image and Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class PackedItemHelper : MonoBehaviour
{
    [SerializeField] private Image itemIcon;
    [SerializeField] private Text itemText;

    public void InitItem(Sprite icon, string text)
    {
        itemIcon.sprite = icon;
        itemText.text = text;
    }
}
