/*
 * Lays out a scorecard as a grid. A fixed 20-pixel first column is followed by equal star-sized
 * columns, and each row is equal height with a full-width background box for alternating row
 * colours. Entry controls are placed into cells by AddEntry, and their click events are re-raised
 * from the scorecard. SetEntry finds an entry by name and forwards a new score to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Yaht3D.SharedGame.Screens;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.UI.Core;
using Microsoft.Xna.Framework;
using MonoGame.Extended.Gui.Controls;

namespace Yaht3D.SharedGame.UI
{
	public class ScorecardControl : ContentControl
	{
		private readonly Grid _rootGrid;
		private readonly List<Box> _rowBoxes = new List<Box>();
		/// <summary>
		/// Stored by the constructor. AddEntry uses its own numOfPlayers argument instead.
		/// </summary>
		private readonly int _numOfPlayers;

		public event EventHandler<ScorecardEntry> ScorecardEntryIconClicked;
		public event EventHandler<ScorecardEntry> ScoreClicked;

		public ScorecardControl(int rows, int columns, int numOfPlayers)
		{
			_numOfPlayers = numOfPlayers;
			_rootGrid = new Grid();
			
			var column1 = new ColumnDefinition(GridUnitType.Pixel, 20);
			_rootGrid.ColumnDefinitions.Add(column1);

			for (int r = 0; r < rows; r++)
			{
				var row = new RowDefinition(GridUnitType.Star, 1);
				_rootGrid.RowDefinitions.Add(row);
			}
			for (int c = 0; c < columns; c++)
			{
				var column = new ColumnDefinition(GridUnitType.Star, 1);
				_rootGrid.ColumnDefinitions.Add(column);
			}
			
			for (int i = 0; i < rows; i++)
			{
				var box = new Box();
				box.HorizontalAlignment = HorizontalAlignment.Stretch;
				box.VerticalAlignment = VerticalAlignment.Stretch;
				// The span counts the extra 20-pixel column, so each box covers the whole row.
				// Boxes are added before any entry.
				box.SetAttachedProperty(GridProperty.ColumnSpan, _rootGrid.ColumnDefinitions.Count);
				box.SetAttachedProperty(GridProperty.Row, i);
				_rowBoxes.Add(box);
				_rootGrid.Items.Add(box);
			}

			Content = _rootGrid;
		}

		public void SetBackgroundColor(Color rowColor, Color alternateRowColor)
		{
			for (int i = 0; i < _rowBoxes.Count; i++)
			{
				// Even rows get rowColor and odd rows get alternateRowColor. For example, rows 0,
				// 2 and 4 share rowColor.
				_rowBoxes[i].FillColor = i % 2 == 0 ? rowColor : alternateRowColor;
			}
		}

		public ScorecardEntryControl AddEntry(ScorecardEntry scorecardEntry, int row, int column, int numOfPlayers, bool isAnimated = false, IDeferredParticleRenderer deferredParticleRenderer = null, bool isTotalColumn = false)
		{
			// Requests at least two player slots, so a one-player game builds its entry controls
			// as if for two.
			var control = UiFactory.MakeScorecardEntryControl(scorecardEntry, Math.Max(2, numOfPlayers), isAnimated, deferredParticleRenderer);
			control.ScorecardEntryIconClicked += (sender, args) =>
			{
				// Re-raises the entry's events with the scorecard as sender and the entry data as
				// argument.
				ScorecardEntryIconClicked?.Invoke(this, args);
			};
			control.ScoreClicked += (sender, args) =>
			{
				ScoreClicked?.Invoke(this, args);
			};
			control.HorizontalAlignment = HorizontalAlignment.Stretch;
			control.VerticalAlignment = VerticalAlignment.Stretch;

			control.SetAttachedProperty(GridProperty.Row, row);
			// The +1 skips the fixed 20-pixel column, so column 0 passed by callers lands in grid
			// column 1.
			control.SetAttachedProperty(GridProperty.Column, column + 1);

			_rootGrid.Items.Add(control);
			return control;
		}

		public void SetEntry(string entryName, int value, bool isPossibleScore, bool isSelectedScore, bool isCurrentPlayer, int column)
		{
			// Non-entry items such as the row boxes become null and are skipped by the
			// null-conditional test. The first entry with a matching EntryName wins, and First
			// throws InvalidOperationException if none matches.
			_rootGrid.Items
				.Select(i => i as ScorecardEntryControl)
				.First(s => s?.ScorecardEntry.EntryName == entryName)
				.SetScore(value, isPossibleScore, isSelectedScore, isCurrentPlayer, column);
		}
	}
}
