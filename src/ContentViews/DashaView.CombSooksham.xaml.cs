/*
 * Finds one sookshamDasha period from a chain of four planets and returns their joined names with
 * its start and end dates. The first three indices become planet values, which are located in turn
 * in mahaDasha, antarDasha and pratyantarDasha, each search using the index found before it. The
 * matching sookshamDasha entries are then scanned for the fourth planet.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.ContentViews
{
	public partial class DashaView : ContentView
	{
		private dashaFound CombSooksham(int index1, int index2, int index3, int index4)
		{
			var dasha5 = sookshamDasha;
			var PlID1 = getDashaPLName(index1);
			var PlID2 = getDashaPLName(index2);
			var PlID3 = getDashaPLName(index3);
			var PlID4 = getDashaPLName(index4);
			var SookshamCnt = dasha5.GetLength(1);
			string dDt;
			// If no planet matches, index1 keeps the value passed in, and the next two searches
			// behave the same way.
			for (int i = 0; i < 9; i++)
			{
				var PlID1_tmp = getDashaPLName(Convert.ToInt16(mahaDasha[i, 0]));
				if (PlID1 == PlID1_tmp)
				{
					index1 = i;
					break;
				}
			}
			for (int i = 0; i < 9; i++)
			{
				var PlID2_tmp = getDashaPLName(Convert.ToInt16(antarDasha[index1, i, 0]));
				if (PlID2 == PlID2_tmp)
				{
					index2 = i;
					break;
				}
			}
			for (int i = 0; i < 9; i++)
			{
				var PlID3_tmp = getDashaPLName(Convert.ToInt16(pratyantarDasha[index1, index2, i, 0]));
				if (PlID3 == PlID3_tmp)
				{
					index3 = i; ;
					break;
				}
			}
			// The first row starts where the previous pratyantarDasha entry ended, or is "-" when
			// index3 is 0.
			dDt = (index3 == 0) ? "-" : Convert.ToDateTime(pratyantarDasha[index1, index2, index3 - 1, 1]).ToString("dd-MM-yyyy");
			for (int i = 0; i < SookshamCnt; i++)
			{
				var PlID3_tmp = getDashaPLName(Convert.ToInt16(dasha5[index1, index2, index3, i, 0]));
				// Column 1 holds each entry's end date, so the earlier value of dDt is this
				// entry's start.
				string tmpDt = dDt;
				dDt = Convert.ToDateTime(dasha5[index1, index2, index3, i, 1]).ToString("dd-MM-yyyy");
				if (PlID3_tmp == PlID4)
				{
					var items = new dashaFound();
					items.Plname = PlNames[PlID1] + "-" + PlNames[PlID2] + "-" + PlNames[PlID3] + "-" + PlNames[PlID4];
					items.StartDt = tmpDt;
					items.endDt = dDt;
					return items;
				}
			}
			// Null means the fourth planet is absent under the located pratyantarDasha entry.
			return null;
		}
	}
}
