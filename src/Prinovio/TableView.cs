using UnityEngine;

namespace Prinovio
{
	/// <summary>
	/// Lays the cells that its data source gives under itself, one below the other.
	/// </summary>
	public class TableView : MonoBehaviour
	{
		public ITableViewDataSource dataSource { get; set; }

		public void ReloadData()
		{
			float y = 0f;
			int rows = dataSource.GetNumberOfRowsForTableView(this);
			for (int row = 0; row < rows; row++)
			{
				float height = dataSource.GetHeightForRowInTableView(this, row);
				TableViewCell cell = dataSource.GetCellForRowInTableView(this, row);
				cell.transform.parent = transform;
				cell.transform.localPosition = new Vector3(0f, y, 0f);
				y -= height;
			}
		}
	}
}
