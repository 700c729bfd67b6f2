/*
 * Supplies a TableView with its row count, each row's height and the cell for each row index.
 */
using UnityEngine;

namespace Prinovio
{
	public interface ITableViewDataSource
	{
		int GetNumberOfRowsForTableView(TableView tableView);
		float GetHeightForRowInTableView(TableView tableView, int row);
		TableViewCell GetCellForRowInTableView(TableView tableView, int row);
	}
}
