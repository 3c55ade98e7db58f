/*
 * Turns the report supplied by an external sound source's ReportProviderV2 into report elements.
 * Headings, images, multicolumns, paragraphs and tables are each sorted by Position and merged by
 * a position counter. Elements therefore come out in position order and, at equal positions, in
 * that kind order. Each multicolumn becomes a half-split panel whose columns alternate between its
 * left and right sides and are merged the same way from their images, paragraphs and tables.
 * Without a ReportProviderV2 the content is empty.
 */
namespace LineArrayPlugin
{
	#region Namespaces

	using System;
	using System.Collections.Generic;
	using System.Linq;
	using S4.SoundSources.DllInterfaceTypes;
	using Cell = S4.SoundSources.DllInterfaceTypes.Cell;
	using CellType = S4.Report.ReportModel.CellType;

	#endregion

	/// <summary>Provides report information supplied by an external sound source.</summary>
	internal class ProviderReport : ReportSection
	{
		#region Parameters

		private readonly ExternalSoundSource source;

		#endregion

		/// <summary>Create a new report provider for an external sound source.</summary>
		/// <param name="source">The sound source supplying the report.</param>
		public ProviderReport(ExternalSoundSource source)
		{
			this.source = source;
		}

		/// <summary>Fill and return the contents of the report.</summary>
		/// <returns>The completed report content.</returns>
		protected override ICollection<IReportElement> ReportContent()
		{
			IReportProviderV2 report = source.ReportProviderV2;
			ICollection<IReportElement> content = new List<IReportElement>();

			if (report != null) {
				// Order elements by positions defined in IReportProvider2:
				var headings = report.Headings.OrderBy(h => h.Position).GetEnumerator();
				var images = report.Images.OrderBy(h => h.Position).GetEnumerator();
				var multicolumns = report.MultiColumn.OrderBy(h => h.Position).GetEnumerator();
				var paragraphs = report.Paragraphs.OrderBy(h => h.Position).GetEnumerator();
				var tables = report.Tables.OrderBy(h => h.Position).GetEnumerator();

				// Priming each enumerator leaves Current on its first element; a kind with no
				// elements starts as false and is never read.
				bool stillHeadings = headings.MoveNext();
				bool stillImages = images.MoveNext();
				bool stillMulticolumns = multicolumns.MoveNext();
				bool stillParagraphs = paragraphs.MoveNext();
				bool stillTables = tables.MoveNext();

				int position = 0;
				// Each pass adds every element whose Position is at most the counter, so elements
				// with a negative position come out in the first pass. For a heading at 0, a table
				// at 0 and a paragraph at 2, pass 0 adds the heading then the table, pass 1 adds
				// nothing, and pass 2 adds the paragraph.
				while (stillHeadings || stillImages || stillMulticolumns || stillParagraphs || stillTables) {
					if (stillHeadings) {
						stillHeadings = AddAll(headings, h => h.Position, AddElement, position, content);
					}
					if (stillImages) {
						stillImages = AddAll(images, h => h.Position, AddElement, position, content);
					}
					if (stillMulticolumns) {
						stillMulticolumns = AddAll(multicolumns, h => h.Position, AddElement, position, content);
					}
					if (stillParagraphs) {
						stillParagraphs = AddAll(paragraphs, h => h.Position, AddElement, position, content);
					}
					if (stillTables) {
						stillTables = AddAll(tables, h => h.Position, AddElement, position, content);
					}

					position++;
				}
			}

			return content;
		}

		/// <summary>Return the tags for this provider.</summary>
		/// <returns>The tags.</returns>
		protected override IEnumerable<string> Tags()
		{
			return new List<string>();
		}

		#region Element-mentodes

		private void AddElement(IReportTable table, ICollection<IReportElement> content)
		{
			var gridSection = CreateTable(table);
			content.Add(gridSection);
		}

		private void AddElement(IReportParagraph paragraph, ICollection<IReportElement> content)
		{
			content.Add(new CaptionText(new List<TableCellText> { new TableCellText(paragraph.Text) }));
		}

		/// <summary>
		/// Columns 0, 2, 4 and so on go to the left side and 1, 3, 5 to the right, appended in
		/// order; with three columns the left side holds columns 0 and 2.
		/// </summary>
		private void AddElement(IReportMulticolumn multicolumn, ICollection<IReportElement> content)
		{
			ReportPanel section = new ReportPanel(0.5);
			int i = 0;
			foreach (IReportColumn column in multicolumn.Columns) {
				if (i % 2 == 0) {
					AddAll(section.LeftColumn, column);
				} else {
					AddAll(section.RightColumn, column);
				}
				i++;
			}
			content.Add(section);
		}

		/// <summary>
		/// Merges one column like ReportContent, but only from images, paragraphs and tables.
		/// </summary>
		private void AddAll(ReportColumnBlock section, IReportColumn column)
		{
			var images = column.Images.OrderBy(h => h.Position).GetEnumerator();
			var paragraphs = column.Paragraphs.OrderBy(h => h.Position).GetEnumerator();
			var tables = column.Tables.OrderBy(h => h.Position).GetEnumerator();

			bool stillImages = images.MoveNext();
			bool stillParagraphs = paragraphs.MoveNext();
			bool stillTables = tables.MoveNext();

			int position = 0;
			while (stillImages || stillParagraphs || stillTables) {
				if (stillImages) {
					stillImages = AddAll(images, h => h.Position, AddElement, position, section);
				}
				if (stillParagraphs) {
					stillParagraphs = AddAll(paragraphs, h => h.Position, AddElement, position, section);
				}
				if (stillTables) {
					stillTables = AddAll(tables, h => h.Position, AddElement, position, section);
				}

				position++;
			}
		}

		private void AddElement(IReportTable table, ReportColumnBlock column)
		{
			var gridSection = CreateTable(table);
			column.Append(gridSection);
		}

		private static ReportTable CreateTable(IReportTable table)
		{
			var grid = new ReportTable(table.Rows, table.Columns);

			for (int i = 0; i < grid.RowCount; i++) {
				for (int j = 0; j < grid.ColumnCount; j++) {
					// Cells is read as a flat row-major list, so it must hold at least Rows *
					// Columns entries; with 3 columns, row 1 column 2 is index 5.
					Cell contentCell = table.Cells[i * table.Columns + j];
					TableCellText gridCell = new TableCellText(contentCell.Content);

					grid.SetCellText(i, j, gridCell);

					// Source cell types map one to one onto report styles except Title, which
					// becomes Hint. Any other value throws NotImplementedException and ends the
					// whole content build.
					switch (contentCell.CellType) {
						case global::S4.SoundSources.DllInterfaceTypes.CellType.Heading:
							grid.SetCellStyle(i, j, new TableCellStyle(CellType.Heading));
							break;
						case global::S4.SoundSources.DllInterfaceTypes.CellType.Normal:
							grid.SetCellStyle(i, j, new TableCellStyle(CellType.Normal));
							break;
						case global::S4.SoundSources.DllInterfaceTypes.CellType.NewLine:
							grid.SetCellStyle(i, j, new TableCellStyle(CellType.NewLine));
							break;
						case global::S4.SoundSources.DllInterfaceTypes.CellType.Title:
							grid.SetCellStyle(i, j, new TableCellStyle(CellType.Hint));
							break;
						case global::S4.SoundSources.DllInterfaceTypes.CellType.Unit:
							grid.SetCellStyle(i, j, new TableCellStyle(CellType.Unit));
							break;
						default:
							throw new NotImplementedException();
					}
				}
			}

			return grid;
		}

		private void AddElement(IReportParagraph paragraph, ReportColumnBlock column)
		{
			List<TableCellText> paragraphList = new List<TableCellText>();
			paragraphList.Add(new TableCellText(paragraph.Text));
			column.Append(new CaptionText(paragraphList));
		}

		private void AddElement(IReportImage image, ReportColumnBlock column)
		{
			var reportImage = new ImageElement(image.Image.Image, image.Description);
			column.Append(reportImage);
		}

		#endregion

		#region Helper methods

		/// <summary>
		/// Needs Current to be valid on entry. It adds elements while their Position is at most the
		/// given position and returns true, leaving Current on the first later element so the next
		/// call starts there without skipping it. It returns false once the enumerator is
		/// exhausted.
		/// </summary>
		private bool AddAll<T>(IEnumerator<T> elements, Func<T, int> positionGetter, Action<T, ReportColumnBlock> addAction, int position, ReportColumnBlock content)
		{
			do {
				T element = elements.Current;
				int currentGetterElement = positionGetter(element);
				if (currentGetterElement > position) {
					return true;
				} else {
					addAction(element, content);
				}
			} while (elements.MoveNext());

			return false;
		}

		private void AddElement(IReportImage image, ICollection<IReportElement> content)
		{
			ImageElement reportImage = new ImageElement(image.Image.Image, image.Description);
			content.Add(reportImage);
		}

		private void AddElement(IReportHeading element, ICollection<IReportElement> content)
		{
			// A heading becomes a ReportBlock carrying only its title.
			IReportElement heading = new ReportBlock {Title = element.Text};
			content.Add(heading);
		}

		/// <summary>
		/// Same merge step as the column version, adding to the top-level content list.
		/// </summary>
		private bool AddAll<T>(IEnumerator<T> elements, Func<T, int> positionGetter, Action<T, ICollection<IReportElement>> addAction, int position, ICollection<IReportElement> content)
		{
			do {
				T element = elements.Current;
				int currentGetterElement = positionGetter(element);
				if (currentGetterElement > position) {
					return true;
				} else {
					addAction(element, content);
				}
			} while (elements.MoveNext());

			return false;
		}

		#endregion
	}
}
