using UnityEngine;

namespace Jalriren.UI.ListItem
{
	/// <summary>
	/// Common base of the ability and status list rows.
	/// </summary>
	public abstract class ListItemBase : MonoBehaviour
	{
	}
}
