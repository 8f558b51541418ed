// Stand-in for the minimap package's item (bl_MiniMapItem): CreateIcon makes the item's icon object.
using UnityEngine;

public class bl_MiniMapItem : MonoBehaviour
{
	public GameObject icon;

	public void CreateIcon()
	{
		icon = new GameObject(name + " Icon");
		icon.transform.SetParent(transform);
	}
}
