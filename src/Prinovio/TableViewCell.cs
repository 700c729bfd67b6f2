using UnityEngine;

namespace Prinovio
{
	/// <summary>
	/// A row of a TableView, made by its data source.
	/// </summary>
	public class TableViewCell : MonoBehaviour
	{
	}
}
