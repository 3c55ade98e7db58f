/*
 * Builds one report block per audience zone in a document, each holding an info table with the
 * zone's label and shape kind, a table of its layout items, and a drawing. The four theme colors
 * are read once in the constructor. RenderZone fits a bitmap to the padded bounds of the zone's
 * paths with y pointing up, then draws the outlines and each item's label, kept inside the bounds.
 * CreateImage narrows the image width for tall drawings.
 */
namespace LineArrayPlugin
{
	#region Namespaces

	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using BRASATRA.Focus;

	#endregion

	/// <summary>Provides report information for the audience zones.</summary>
	internal class AudienceZoneReport : ReportSection
	{
		#region Parameters

		private readonly IColorSetting labelColor;

		private readonly IColorSetting profileOutlineColor;

		private readonly IColorSetting zoneBackgroundColor;

		private readonly IColorSetting zoneOutlineColor;

		private readonly IDocumentContext document;

		#endregion

		/// <summary>Create a new audience zone report provider.</summary>
		/// <param name="document">The document holding the audience zones.</param>
		public AudienceZoneReport(IDocumentContext document)
		{
			labelColor = ThemeManager.ActiveTheme.GetColor("TopView_AudienceProfile_AreaLabelColor");
			profileOutlineColor = ThemeManager.ActiveTheme.GetColor("TopView_AudienceProfile_OutlineColor");
			zoneBackgroundColor = ThemeManager.ActiveTheme.GetColor("TopView_AudienceZone_BackgroundColor");
			zoneOutlineColor = ThemeManager.ActiveTheme.GetColor("TopView_AudienceZone_OutlineColor");
			this.document = document;
		}

		/// <summary>Fill and return the contents of the report.</summary>
		/// <returns>The completed report content.</returns>
		protected override ICollection<IReportElement> ReportContent()
		{
			ICollection<IReportElement> list = new List<IReportElement>();

			// add audience zone elements
			foreach (AudienceZoneBase audienceZone in document.Nodes) {
				// Each zone adds two elements: a ReportHeader2, then its block.
				list.Add(new ReportHeader2());

				ReportBlock section = new ReportBlock();
				section.Title = $"{Strings.seis} - {audienceZone.Label}";

				var table = CreateInfoTable(audienceZone);
				section.AddElement(table);

				var listTable = CreateProfileTable(audienceZone);
				section.AddElement(listTable);

				var plot = CreateImage(audienceZone);
				section.AddElement(plot);

				list.Add(section);
			}

			return list;
		}

		/// <summary>Return the tags for this provider.</summary>
		/// <returns>The tags.</returns>
		protected override IEnumerable<string> Tags()
		{
			return new[] { "AudienceZones" };
		}

		#region Aid methods

		private ReportTable CreateInfoTable(AudienceZoneBase zone)
		{
			var table = new ReportTable(2, 2);

			/* Headings */
			var headingCell = new TableCellStyle(S4.Report.ReportModel.CellType.Heading);
			table.SetCellStyle(0, 0, headingCell);
			table.SetCellStyle(1, 0, headingCell);

			/* Contents */
			table.SetCellText(0, 0, new TableCellText($"{Strings.sekg}:"));
			table.SetCellText(0, 1, new TableCellText(zone.Label));
			table.SetCellText(1, 0, new TableCellText($"{Strings.sels}:"));
			// The type tests run in order and the first match wins; a zone matching none of the
			// four types gets Strings.semm.
			table.SetCellText(
			1,
			1,
			new TableCellText(
			zone is RectangularZone ? Strings.selj :
			zone is Annulus ? Strings.seio :
			zone is ArcShape ? Strings.seip :
			zone is RightTrapezoid ? Strings.selo : Strings.semm));

			return table;
		}

		private ImageElement CreateImage(AudienceZoneBase zone)
		{
			var bitmap = RenderZone(zone);
			float width = 1;

			/* Correct ratio */
			float height = bitmap.Height;
			float length = bitmap.Width;
			// The width fraction becomes 1 / (2 - width/height) for a bitmap taller than wide:
			// 1000 x 2000 gives 1/1.5, about 0.67, while other bitmaps keep 1.
			if (length / height < 1) {
				width /= (1 + (1 - (length / height)));
			}

			var img = new ImageElement(bitmap, "", width);
			return img;
		}

		private ReportTable CreateProfileTable(AudienceZoneBase zone)
		{
			// Row 0 holds the headings and is always present, so list[0] exists and a zone without
			// layout items yields a one-row table.
			var list = new List<List<string>>();

			/* Headings */
			{
				var subTitles = new List<string>();
				subTitles.Add(Strings.sekg);
				subTitles.Add(Strings.seki);
				subTitles.Add(Strings.sejn);
				list.Add(subTitles);
			}

			/* Contents */
			foreach (IElement2 profile in zone.Layout.Items) {
				var profileValues = new List<string>();
				profileValues.Add(profile.Label);
				profileValues.Add(
				$"{DisplayUnits.ToDisplayLength(profile.Opacity):0.00} {DisplayUnits.LengthUnit}");
				string profileType;
				// Any alignment other than Right or Left gets Strings.semc.
				if (profile.Alignment == Alignment3.Right) {
					profileType = Strings.sejh;
				} else if (profile.Alignment == Alignment3.Left) {
					profileType = Strings.selv;
				} else {
					profileType = Strings.semc;
				}

				profileValues.Add(
				$"{DisplayUnits.ToDisplayLength(profile.Weight):0.00} {DisplayUnits.LengthUnit} ({profileType})");
				list.Add(profileValues);
			}

			var table = new ReportTable(list.Count, list[0].Count);
			for (int i = 0; i < list.Count; i++) {
				for (int j = 0; j < list[0].Count; j++) {
					if (i == 0 || j == 0) {
						table.SetCellStyle(i, j, new TableCellStyle(S4.Report.ReportModel.CellType.Heading));
					}

					table.SetCellText(i, j, new TableCellText(list[i][j]));
				}
			}

			return table;
		}

		/// <summary>
		/// The same position and orientation go to all three path builders so their shapes line up.
		/// </summary>
		private Bitmap RenderZone(AudienceZoneBase zone)
		{
			var audienceArea = zone.BuildPaths(
			zone.Left,
			zone.Top,
			zone.Orientation);
			var innerZoneInner = zone.BuildOutlines(
			zone.Left,
			zone.Top,
			zone.Orientation,
			false);
			var innerZoneOuter = zone.BuildOutlines(
			zone.Left,
			zone.Top,
			zone.Orientation,
			true);

			// Union takes the outer edges of both rectangles, and the start is an empty rectangle
			// at the origin, so (0,0) always lies inside the bounds.
			RectangleF bounds = new RectangleF();
			foreach (var path in audienceArea) {
				bounds = RectangleF.Union(bounds, path.GetBounds());
			}

			foreach (var path in innerZoneInner) {
				bounds = RectangleF.Union(bounds, path.GetBounds());
			}

			foreach (var path in innerZoneOuter) {
				bounds = RectangleF.Union(bounds, path.GetBounds());
			}

			// Keeps the vertical scale and the pixel height from dividing by a zero height.
			if (bounds.Height < 1) {
				bounds.Height = 1;
			}

			// Pads by a tenth of the height and width; bounds of 50 x 20 units give pads of 2 and
			// 5.
			ModelRenderer.InflateRect(ref bounds, 0.1f * bounds.Height, 0.1f * bounds.Width, 0.1f * bounds.Height, 0.1f * bounds.Width);

			// The width starts at 1000 pixels and the height follows the aspect ratio. A height
			// under 20 scales both up: bounds of 100 x 1 give height 10, factor 2, and a 2000 x 20
			// bitmap.
			int height, width = 1000;
			height = (int)(width * bounds.Height / bounds.Width);
			if (height < 20) {
				float factor = 20.0f / height;
				width = (int)(width * factor);
				height = (int)(height * factor);
			}

			Bitmap image = new Bitmap(width, height);
			var g = Graphics.FromImage(image);
			var matrix = new Matrix();
			// Scale is prepended, so points are first shifted by (-Left, -Bottom) and then scaled
			// with y negated. As a result, y = Bottom lands on pixel row 0 and larger y values are
			// drawn higher.
			matrix.Scale(
			image.Width / bounds.Width,
			-image.Height / bounds.Height);
			matrix.Translate(-bounds.Left, -bounds.Bottom);

			g.Transform = matrix;
			// Elements[0] is pixels per model unit in x, so minPixel is the model length of one
			// pixel; pen widths and the font size are multiplied by it.
			var minPixel = Math.Abs(1.0f / g.Transform.Elements[0]);

			g.SmoothingMode = SmoothingMode.HighQuality;

			/* Background */
			g.FillRectangle(Brushes.White, bounds);

			using (var defaultPen = new Pen(this.zoneOutlineColor.Color, minPixel)) {
				defaultPen.DashStyle = DashStyle.Custom;
				defaultPen.DashPattern = new[] { 3f, 3f };
				using (var pen = new Pen(this.zoneOutlineColor.Color, minPixel)) {
					using (var fillBrush = new SolidBrush(this.zoneBackgroundColor.Color)) {
						fillBrush.Color = this.zoneBackgroundColor.Color;

						/* Zone Backgrounds */
						pen.Color = this.zoneOutlineColor.Color;
						pen.Width = MainWindow.AppSettings.TopView_AudienceZone_OutlineWidth * minPixel;
						pen.DashStyle = DashStyle.Dash;
						foreach (GraphicsPath p in audienceArea) {
							g.DrawPath(pen, p);
						}

						pen.DashStyle = DashStyle.Solid;
						/* Individual Zones */
						for (int iAud = 0; iAud < innerZoneInner.Count; ++iAud) {
							pen.Color = this.profileOutlineColor.Palette[ColorRole.HoverColored];
							pen.Width = MainWindow.AppSettings.TopView_AudienceProfile_OutlineWidth_SelectedHover * minPixel;
							g.DrawPath(pen, innerZoneInner[iAud]);

							pen.DashStyle = DashStyle.Dash;
							g.DrawPath(pen, innerZoneOuter[iAud]);
							pen.DashStyle = DashStyle.Solid;
						}

						/* Zone Labels */
						fillBrush.Color = this.labelColor.Color;
						for (int iAud = 0; iAud < zone.Layout.Count; ++iAud) {
							var ap = zone.Layout.GetAt(iAud);
							GraphicsPath stringPath = new GraphicsPath();
							stringPath.AddString(
							ap.Label,
							FontFamily.GenericSansSerif,
							0,
							12 * minPixel,
							new PointF(),
							StringFormat.GenericDefault);

							/* Base is (0,0) */
							Matrix unitMat = new Matrix();
							// Mirrors the text so it reads upright after the y-flipping world
							// transform.
							unitMat.Scale(1, -1);
							stringPath.Transform(unitMat);

							RectangleF pBounds = stringPath.GetBounds();

							/* Center of the profile */
							Matrix moveMat = new Matrix();
							// Centers the label on the midpoint of ap.X and ap.Rotation and of
							// ap.Y and ap.Scale; subtracting the path's Left and Top removes the
							// text's own offset from the origin.
							var shiftX = (float)(ap.X + ap.Rotation) / 2
							- (pBounds.Width / 2)
							- pBounds.Left;
							var shiftY = (float)(ap.Y + ap.Scale) / 2
							- (pBounds.Height / 2)
							- pBounds.Top;
							moveMat.Translate(shiftX, shiftY);

							stringPath.Transform(moveMat);
							pBounds = stringPath.GetBounds();
							var borderMat = new Matrix();

							//If it is outside the bounds, move it accordingly...
							if (pBounds.Left < bounds.Left + (2 * minPixel)) {
								borderMat.Translate(bounds.Left + (2 * minPixel) - pBounds.Left, 0);
							} else if (pBounds.Right > bounds.Right - (2 * minPixel)) {
								borderMat.Translate(bounds.Right - (2 * minPixel) - pBounds.Right, 0);
							}

							if (pBounds.Top < bounds.Top + (2 * minPixel)) {
								borderMat.Translate(0, bounds.Top + (2 * minPixel) - pBounds.Top);
							} else if (pBounds.Bottom > bounds.Bottom - (2 * minPixel)) {
								borderMat.Translate(0, bounds.Bottom - (2 * minPixel) - pBounds.Bottom);
							}

							stringPath.Transform(borderMat);
							g.FillPath(fillBrush, stringPath);
						}
					}
				}
			}
			return image;
		}

		#endregion
	}
}
