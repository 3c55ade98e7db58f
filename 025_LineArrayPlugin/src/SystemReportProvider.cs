/*
 * Builds the report for one external sound source as a header plus one ReportBlock of panels,
 * tables and section references. ReportContent drives everything: it always adds the summary panel
 * and the filter-info reference. It adds one of a provider report, a thumbnail view or a no-data
 * notice. It adds beamsteering, element-coefficient and notification tables only when the source's
 * kind and state call for them. The per-element tables share one ordering rule, keyed on the
 * loaded cabinet's osoj flag. The data-batch report from the request handler and table builder is
 * attached only when the source has no messages.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using BRASATRA.Focus;
using BRASATRA.Focus.Model;
using S4.Report.ReportModel;   //Namepsace of the Reporting classes
using S4.SoundSources.DllInterfaceTypes;
using CellType = S4.Report.ReportModel.CellType;

namespace LineArrayPlugin
{
  /// <summary>
  /// Report for the properties and states of an external sound source
  /// </summary>
  internal class SystemReportProvider : ReportSection
  {
    /// <summary>
    /// Created once in the constructor and referenced on every ReportContent call, so its palette
    /// and visibility state are fixed for the lifetime of this provider.
    /// </summary>
    private readonly FilterInfoReport filterInfoReport;
    private readonly ExternalSoundSource source;
    private readonly IRequestHandler requestHandler;
    private readonly ITableBuilder tableBuilder;
    private S4.Report.IElementFactory elementFactory;

    /// <summary>
    /// Initializes a new instance of the <see cref="SystemReportProvider"/> class.
    /// </summary>
    /// <param name="source">The sound source to report.</param>
    /// <param name="visibilityState">The visibility state for the filter data.</param>
    /// <param name="requestHandler">Handler that creates the data batch of the source.</param>
    /// <param name="tableBuilder">Builder that creates the report of a data batch.</param>
    /// <param name="elementFactory">The report element factory.</param>
    public SystemReportProvider( ExternalSoundSource source, IVisibilityState visibilityState, IRequestHandler requestHandler, ITableBuilder tableBuilder, S4.Report.IElementFactory elementFactory )
    {
      this.elementFactory = elementFactory;
      this.tableBuilder = tableBuilder;
      this.requestHandler = requestHandler;
      this.source = source;
      // Reads source.Surface.Palette immediately, so source and its surface must already be set
      // when the provider is constructed, not only when the report is generated.
      this.filterInfoReport = new FilterInfoReport( this.source.Surface.Palette, visibilityState );
    }

    /// <summary>
    /// Create the content of this report.
    /// </summary>
    /// <returns></returns>
    protected override ICollection<IReportElement> ReportContent()
    {
      ReportBlock tgd = new ReportBlock();
      // The block's berr value joins a resource string and the source label with " - ", so a label
      // "Array 1" gives "<resource> - Array 1".
      tgd.berr = String.Format( "{0} - {1}", Strings.selx, this.source.Label );

      // The summary panel is passed first; every later ocfh call follows in the fixed sequence
      // below, so reordering these calls reorders the block's contents.
      tgd.ocfh( SummarySimulation() );

      // The report provider takes precedence over thumbnails. The notice is used only when neither exists.
      if( this.source.ReportProviderV2 != null )
      {
        tgd.ocfh( ProviderSummary() );
      }
      else
        if( this.source.Thumbnails != null )
        {
          tgd.ocfh( Summary3DView() );
        }
        else
        {
          tgd.ocfh( new NoDataNotice( 5 ) );
        }

      // add beamsteering
      if( this.source.Info.Kind == SystemDefinitionType.Linearray )
      {
        // Only line-array sources get this table, because Beamsteering dereferences
        // source.LinearraySystem.Linearray without a null check.
        tgd.ocfh( Beamsteering() );
      }

      if( this.source.HasMultipleElements() )
      {
        // GLLInformation reads the same LinearraySystem path as Beamsteering, so
        // HasMultipleElements must only be true where that path is populated.
        tgd.ocfh( GLLInformation() );
      }

      // Records whether the notifications table was added; the flag later decides whether the
      // batch report is built at all.
      bool hasMessages = false;
      if( this.source.HasMessages() )
      {
        tgd.ocfh( Notifications() );
        hasMessages = true;
      }

      // Added unconditionally, between the optional tables and the optional batch report.
      tgd.ocfh( new SectionReference( this.filterInfoReport ) );

      if( !hasMessages )
      {
        // When the source has messages, the request handler is never called and no batch report is
        // attached.
        IBatch batch = this.requestHandler.Handle( this.source );
        ReportSection jmy = this.tableBuilder.CreateReport( batch );

        tgd.ocfh( new SectionReference( jmy ) );
      }

      // The header element always precedes the block in the returned list.
      return new List<IReportElement>() { new ReportHeader2(), tgd };
    }

    /// <summary>
    /// Returns the tags this reporter is connected to.
    /// </summary>
    /// <returns></returns>
    protected override IEnumerable<String> Tags()
    {
      return new List<String>() { "SoundSourceExternal" };
    }

    #region Digests
    /// <summary>
    /// Creates the reference to the report of the sound source provider.
    /// </summary>
    /// <returns></returns>
    private SectionReference ProviderSummary()
    {
      return new SectionReference( new ProviderReport( source ) );
    }

    /// <summary>
    /// Creates the table with the elements and their assigned coefficients.
    /// </summary>
    /// <returns></returns>
    private ReportTable GLLInformation()
    {
      // Rows are collected as strings first and copied into a ReportTable afterwards; row 0 is the
      // header, whose first cell is empty above the element-number column.
      List<List<String>> rows = new List<List<String>>();
      List<String> header = new List<String>() { "", Strings.sejc, Strings.seke, Strings.sekf };
      rows.Add( header );

      IList<ArrayElement> elements = source.LinearraySystem.Linearray.Properties.Elements;
      ArrayGeometry geometry = source.LinearraySystem.Linearray.Properties.Cabinet;

      ReportTable xt;
      for( int i = 0; i < elements.Count; i++ )
      {
        // With osoj true the elements are listed in stored order; otherwise they are reversed.
        // With 4 elements and osoj false, i=0 gives index 3, so the row labelled "4" comes first,
        // because the label uses index+1 and not the row position.
        int index = geometry.LoadedCabinet.osoj ? i : elements.Count - i - 1;
        List<String> row = new List<String>() { String.Format( Strings.sejb, index + 1 ), elements[index].qgxx.rxvi };

        ElementCoefficients coefficients = elements[index].qgya;
        // An element without coefficients gets only three cells while the header has four; the
        // copy loop below walks each row's own length, so the fourth cell of such a row is left
        // unset.
        row.Add( coefficients == null ? Strings.sepm : coefficients.itpo.Name );
        if( coefficients != null )
        {
          // Builds one cell listing every coefficient entry whose tydv is non-null as "Name:
          // Value", with entries after the first preceded by a line break.
          String channels = "";
          for( int k = 0; k < coefficients.itpp.Count; k++ )
          {
            if( coefficients.itpp[k].whva.tydv != null )
            {
              if( k > 0 )
              {
                channels += "\n";
              }
              channels += String.Format( "{0}: {1}", coefficients.itpp[k].whuz.Name, coefficients.itpp[k].whva.tydv.Value );
            }
          }
          row.Add( channels );
        }
        rows.Add( row );
      }

      // The column count comes from the header row, so it always equals the header width.
      xt = new ReportTable( rows.Count, rows[0].Count );
      for( int met = 0; met < xt.ouml; met++ )
      {
        for( int mes = 0; mes < rows[met].Count; mes++ )
        {
          // The first row and the first column both get the head style, which marks the
          // element-number column as well as the titles.
          if( met == 0 || mes == 0 )
          {
            xt.oahe( met, mes, new TableCellStyle( CellType.Head ) );
          }
          xt.oahf( met, mes, new TableCellText( rows[met][mes] ) );
        }
      }
      xt.oumk = 1.0;
      return xt;
    }

    /// <summary>
    /// Creates the table with the notifications of the sound source.
    /// </summary>
    /// <returns></returns>
    private ReportTable Notifications()
    {
      TableCellStyle headStyle = new TableCellStyle( CellType.Head );
      IList<CredentialData> messages = source.GetMessages();

      // One header row plus one row per message, in two columns; only the second header cell
      // receives text.
      ReportTable xt = new ReportTable( messages.Count + 1, 2 );
      xt.oahf( 0, 1, new TableCellText( Strings.sesu ) );
      xt.oahe( 0, 0, headStyle );
      xt.oahe( 0, 1, headStyle );

      for( int i = 0; i < messages.Count; i++ )
      {
        String kind = "";
        TableCellStyle style;
        // Maps each of four DragPhase values to a label and a matching cell style. Any other value
        // throws, which aborts building the whole report and not just this table.
        switch( messages[i].Kind )
        {
          case DragPhase.meve:
            kind = Strings.segh;
            style = new TableCellStyle( CellType.Error );
            break;

          case DragPhase.mevg:
            kind = Strings.seqy;
            style = new TableCellStyle( CellType.Warning );
            break;

          case DragPhase.Cancel:
            kind = Strings.seqr;
            style = new TableCellStyle( CellType.Info );
            break;

          case DragPhase.Update:
            kind = Strings.seok;
            style = new TableCellStyle( CellType.Normal );
            break;

          default:
            throw new Exception( String.Format( "Unknown notification type: {0}", messages[i].Kind ) );
        }

        // The same style goes on both cells, so the whole row carries the message's severity look.
        xt.oahe( i + 1, 0, style );
        xt.oahe( i + 1, 1, style );
        xt.oahf( i + 1, 0, new TableCellText( kind ) );
        xt.oahf( i + 1, 1, new TableCellText( messages[i].Value ) );
      }
      xt.oumk = 1.0;
      return xt;
    }

    /// <summary>
    /// Creates the beamsteering table with gain, filter and angle of each element.
    /// </summary>
    /// <returns></returns>
    private ReportTable Beamsteering()
    {
      // Five columns: element number, then four value columns whose header texts are resource
      // strings.
      List<List<String>> rows = new List<List<String>>();
      List<String> header = new List<String>();
      header.Add( "" );
      header.Add( Strings.sejc );
      header.Add( Strings.sejx );
      header.Add( Strings.selm );
      header.Add( Strings.sein );
      rows.Add( header );

      IList<ArrayElement> elements = source.LinearraySystem.Linearray.Properties.Elements;
      ArrayGeometry geometry = source.LinearraySystem.Linearray.Properties.Cabinet;

      ReportTable xt;
      // The mounting row sits above the element rows when osoj is true and below them otherwise.
      // With 3 elements and osoj false the order is header, elements 3, 2, 1, then the mounting
      // row.
      if( geometry.LoadedCabinet.osoj )
      {
        List<String> mounting = new List<String>() { "", Strings.sejs, "", "", String.Format( "{0}°", source.Mode.eloh.oela.ToString( "0.0" ) ) };
        rows.Add( mounting );
      }

      for( int i = 0; i < elements.Count; i++ )
      {
        int index = geometry.LoadedCabinet.osoj ? i : elements.Count - i - 1;
        List<String> row = new List<String>();
        row.Add( String.Format( Strings.sejb, index + 1 ) );
        row.Add( elements[index].qgxx.rxvi );
        // Element weight is shown with one decimal and a dB suffix, e.g. 1.25 is printed as "1.3
        // dB" under the default rounding.
        row.Add( String.Format( "{0} dB", elements[index].Weight.ToString( "0.0" ) ) );
        row.Add( elements[index].qgxu.Item1 );
        // The get_wlys(1) value is multiplied by 180/π, so it is treated as radians, and added to
        // eloh.oela, which is printed in degrees as is. For example, oela 2.0 and 0.1 rad give 2.0
        // + 5.73 = "7.7°".
        row.Add( String.Format( "{0}°", ( source.Mode.eloh.oela + elements[index].qgxt.get_wlys( 1 ) / Math.PI * 180.0 ).ToString( "0.0" ) ) );
        rows.Add( row );
      }

      if( !geometry.LoadedCabinet.osoj )
      {
        List<String> mounting = new List<String>() { "", Strings.sejs, "", "", String.Format( "{0}°", source.Mode.eloh.oela.ToString( "0.0" ) ) };
        rows.Add( mounting );
      }

      xt = new ReportTable( rows.Count, rows[0].Count );
      for( int met = 0; met < xt.ouml; met++ )
      {
        for( int mes = 0; mes < rows[met].Count; mes++ )
        {
          if( met == 0 || mes == 0 )
          {
            xt.oahe( met, mes, new TableCellStyle( CellType.Head ) );
          }
          xt.oahf( met, mes, new TableCellText( rows[met][mes] ) );
        }
      }
      xt.oumk = 1.0;
      return xt;
    }

    /// <summary>
    /// Creates the install parameter section for the report
    /// </summary>
    /// <returns></returns>
    private ReportPanel SummarySimulation()
    {
      // The panel has two halves: the property table goes into opif and the rigging image into
      // opig.
      ReportPanel section = new ReportPanel( 0.5 );

      // Each entry is a label/value pair; rows that continue the previous property use an empty
      // label.
      List<String[]> mnwz = new List<String[]>();
      mnwz.Add( new String[] { String.Format( "{0}:", Strings.semf ), this.source.Info.Description } );
      mnwz.Add( new String[] { String.Format( "{0}:", Strings.sejg ), this.source.Info.Title } );
      mnwz.Add( new String[] { String.Format( "{0}:", Strings.sekg ), this.source.Label } );
      // X and Y go through ToDisplayX/ToDisplayY and then through the distance-unit conversion,
      // and are printed with two decimals.
      mnwz.Add( new String[] { String.Format( "{0}:", Strings.selb ), String.Format( "X={0} {1}", DisplayUnits.ConvertDistanceToDisplay( ConversionMath.ToDisplayX( this.source.Settings.lghq ) ).ToString( "0.00" ), DisplayUnits.DistanceUnitLabel ) } );
      mnwz.Add( new String[] { String.Empty, String.Format( "Y={0} {1}", DisplayUnits.ConvertDistanceToDisplay( ConversionMath.ToDisplayY( this.source.Settings.lghr ) ).ToString( "0.00" ), DisplayUnits.DistanceUnitLabel ) } );
      // Z is formatted directly, while X and Y first pass through ToDisplayX and ToDisplayY.
      mnwz.Add( new String[] { String.Empty, String.Format( "Z={0} {1}", DisplayUnits.ConvertDistanceToDisplay( this.source.Settings.lghs ).ToString( "0.00" ), DisplayUnits.DistanceUnitLabel ) } );
      // Two angle rows from the mode settings, each printed with one decimal through a resource
      // format string.
      mnwz.Add( new String[] { Strings.sekv + ":", String.Format( Strings.selz, this.source.Mode.elof.oela.ToString( "0.0" ) ) } );
      mnwz.Add( new String[] { String.Empty, String.Format( Strings.semb, this.source.Mode.eloh.oela.ToString( "0.0" ) ) } );

      // Line Array specific...
      mnwz.AddRange( ElementProperties( source ) );

      // Adds one row for each surface-name tuple whose Item1 equals the surface's current Version
      // and whose text differs from Strings.sefm; several matching tuples produce several rows.
      foreach( Tuple<UInt64, String> xcwt in source.Surface.Names )
      {
        if( xcwt.Item1 == source.Surface.Version && xcwt.Item2 != Strings.sefm )
        {
          mnwz.Add( new String[] { String.Format( "{0}:", Strings.sejr ), xcwt.Item2 } );
        }
      }

      // The width is taken from the first pair, so all rows are expected to have two cells.
      ReportTable xt = new ReportTable( mnwz.Count, mnwz[0].Length );
      for( int met = 0; met < mnwz.Count; met++ )
      {
        for( int mes = 0; mes < mnwz[met].Length; mes++ )
        {
          // Only the label column is head-styled here, unlike the element tables, which also style
          // their first row.
          if( mes == 0 )
          {
            xt.oahe( met, mes, new TableCellStyle( CellType.Head ) );
          }
          xt.oahf( met, mes, new TableCellText( mnwz[met][mes] ) );
        }
      }
      section.opif.arhm( xt );

      // image
      System.Drawing.Bitmap image = CreateRiggingImage( source, 350 );

      // The image is shrunk only when it is at least 1.2 times taller than wide. A 350×700 image
      // has ratio 2.0, so factor = 1.2 / 2.0 = 0.6. A null image gives ratio 0, leaves factor at
      // 1, and nothing is added.
      float factor = 1f;
      float cutoff = 1.2f; // Cutoff ratio to create padding inside the box if image height : width > cutoff
      float imgratio = image == null ? 0f : (float)image.Height / (float)image.Width;
      if( imgratio >= cutoff )
      {
        factor = cutoff / imgratio;
      }

      if( image != null )
      {
        section.opig.arhm( new ImageElement( image, "", factor ) );
      }
      return section;
    }

    /// <summary>
    /// Summary for when a 3D Preview is active.
    /// </summary>
    /// <returns></returns>
    private List<IReportElement> Summary3DView()
    {
      // Returns an empty list when the thumbnail count is neither 1 nor 2, e.g. 0 or 3, so
      // ReportContent then adds no visible content for this branch.
      List<IReportElement> szp = new List<IReportElement>();
      // Opaque light grey background, black foreground and a left border, used for the spacer line
      // above the thumbnails.
      TableCellStyle fmt = new TableCellStyle( System.Drawing.Color.FromArgb( 255, 220, 220, 220 ), System.Drawing.Color.Black, BorderStyle2.Left );

      if( source.Thumbnails.Count == 1 )
      {
        szp.Add( Spacer( format: fmt ) );

        // Image to display
        System.Drawing.Image stv = new Bitmap( source.Thumbnails[0].Item2 );

        ReportPanel cm = new ReportPanel( 0.5 );
        String[] name = source.Thumbnails[0].Item1.Split( '/' );
        // With a single thumbnail, the text after the first '/' labels the image and the part
        // before it becomes the caption; without a '/' the image label is empty.
        cm.opig.arhm( new ImageElement( stv, name.Length > 1 ? name[1] : "" ) );

        TableCellText mefq = new TableCellText( name[0] );
        cm.opif.arhm( new CaptionText( new List<TableCellText>() { mefq } ) );

        szp.Add( cm );
      }
      else if( source.Thumbnails.Count == 2 )
      {
        szp.Add( Spacer( format: fmt ) );

        // With two thumbnails the roles swap: the part before '/' labels each image, and the part
        // after it, if any, becomes a caption under that image. The first thumbnail goes into opif
        // and the second into opig.
        ReportPanel cm = new ReportPanel( 0.5 );
        // Images to display
        String[] name1 = source.Thumbnails[0].Item1.Split( '/' );
        System.Drawing.Image stv1 = new Bitmap( source.Thumbnails[0].Item2 );
        cm.opif.arhm( new ImageElement( stv1, name1[0] ) );

        if( name1.Length > 1 )
        {
          cm.opif.arhm( new CaptionText( new List<TableCellText>() { new TableCellText( name1[1] ) } ) );
        }

        String[] name2 = source.Thumbnails[1].Item1.Split( '/' );
        System.Drawing.Image stv2 = new Bitmap( source.Thumbnails[1].Item2 );
        cm.opig.arhm( new ImageElement( stv2, name2[0] ) );

        if( name2.Length > 1 )
        {
          cm.opig.arhm( new CaptionText( new List<TableCellText>() { new TableCellText( name2[1] ) } ) );
        }

        szp.Add( cm );
      }

      return szp;
    }

    /// <summary>
    /// Creates the line.
    /// </summary>
    /// <param name="format"> Lineformat</param>
    /// <returns></returns>
    private static ReportTable Spacer( TableCellStyle format )
    {
      // A one-cell full-width table whose style draws the separator line and whose text is a
      // resource string.
      ReportTable xt = new ReportTable( 1, 1 );
      xt.oahe( 0, 0, format );
      xt.oahf( 0, 0, new TableCellText( Strings.sell ) );
      xt.oumk = 1.0;
      return xt;
    }

    /// <summary>
    /// Creates the report content with the properties of the sound source
    /// </summary>
    /// <param name="source">The sound source</param>
    /// <returns>A list of properties</returns>
    private List<String[]> ElementProperties( ExternalSoundSource source )
    {
      List<String[]> abv;
      // Loudspeaker sources list their own label/value rows, line arrays use the crescent
      // parameters, and Cluster and every other kind add no rows.
      switch( source.Info.Kind )
      {
        case SystemDefinitionType.Loudspeaker:
          List<TableRow> asl = source.GetReportTable();
          abv = new List<String[]>();
          foreach( TableRow aza in asl )
          {
            abv.Add( new String[] { aza.Label, aza.Value } );
          }
          return abv;

        case SystemDefinitionType.Cluster:
          return new List<String[]>();
        case SystemDefinitionType.Linearray:
          return QueryMagicCrescentParametersForReport( source );
        default:
          return new List<String[]>();
      }
    }

    /// <summary>
    /// Creates the report content with the Line Array properties that are also displayed in the Focus Element Properties
    /// </summary>
    /// <param name="source">The explicit Line Array</param>
    /// <returns>A list of Line Array properties</returns>
    private static List<String[]> QueryMagicCrescentParametersForReport( ExternalSoundSource source )
    {
      List<String[]> mnwz = new List<String[]>();
      // source.Depth is passed through the weight conversion and printed with two decimals and the
      // weight unit.
      mnwz.Add( new String[] { String.Format( "{0}:", Strings.semr ), String.Format( "{0:F2} {1}", DisplayUnits.ConvertWeightToDisplay( source.Depth ), DisplayUnits.WeightUnit ) } );

      mnwz.Add( new String[] { String.Format( "{0}:", Strings.selr ), source.LinearraySystem.Linearray.Properties.Cabinet.LoadedCabinet.osoi } );
      mnwz.Add( new String[] { String.Format( "{0}:", Strings.seja ), source.LinearraySystem.Linearray.Properties.ElementCount.ToString() } );
      // Bottom, Highest and Lowest each map to their own text; any other PinPointMode falls
      // through to Strings.seiz.
      mnwz.Add( new String[] { String.Format( "{0}:", Strings.seky ), ( source.PinPointMode == PinPointMode.Bottom ? Strings.sekr : ( source.PinPointMode == PinPointMode.Highest ? Strings.selu : ( source.PinPointMode == PinPointMode.Lowest ? Strings.semn : Strings.seiz ) ) ) } );
      // Pin rows appear only when the mode is not Bottom. LowPin and HighPin index ElementNames
      // directly, so they must lie within its range or the array access throws.
      if( source.PinPointMode != PinPointMode.Bottom )
      {
        ElementName[] labels = source.LinearraySystem.Linearray.Properties.Cabinet.LoadedCabinet.ElementNames.ToArray();
        mnwz.Add( new String[] { String.Format( "{0}:", Strings.sekz ), labels[source.LowPin].hmjt } );                // Bottom pin
        // The second pin row is added only in Lowest mode; Highest mode shows just the lower pin
        // and the splay angle.
        if( source.PinPointMode == PinPointMode.Lowest )
        {
          mnwz.Add( new String[] { String.Format( "{0}:", Strings.selq ), labels[source.HighPin].hmjt } );                // Top pin
        }
        mnwz.Add( new String[] { String.Format( "{0}:", Strings.selk ), String.Format( "{0}°", source.SelectedPinPointSplayAngle.oela.ToString( "0.0" ) ) } );
      }
      // The angle and distance rows are added only when the source is ready, since they come from
      // a model calculation.
      if( source.IsReady )
      {
        double yti = 0;
        PointF[] wlt;
        ModelRenderer.yape( source, out yti, out wlt );
        // The angle returned by yape is shown as an absolute value with one decimal, so -3.24 and
        // 3.24 both print "3.2 °".
        mnwz.Add( new String[] { String.Format( "{0}:", Strings.seuo ), String.Format( "{0:F1} °", Math.Abs( yti ) ) } );
        mnwz.Add( new String[] { String.Format( "{0}:", Strings.seuj ), String.Format( "{0:F2} {1}", DisplayUnits.ConvertDistanceToDisplay( source.Progress ), DisplayUnits.DistanceUnitLabel ) } );
      }
      return mnwz;
    }

    /// <summary>
    /// Creates the Line Array graphics that are also displayed in the Focus Controller Properties
    /// </summary>
    /// <param name="lineArray">Current explicit Line Array</param>
    /// <param name="width">width of image.</param>
    /// <returns>Graphics that displays Consequences Rigging Representation of Line Array</returns>
    private System.Drawing.Bitmap CreateRiggingImage( IWorkspaceItem lineArray, int width )
    {
      System.Drawing.Bitmap image = null;

      // Outlines are requested at the source's X and Y settings and merged into one path, so the
      // bounds cover every outline together.
      List<GraphicsPath> paths = lineArray.GetOutlines( lineArray.Settings.lghq, lineArray.Settings.lghr, false );

      if( paths.Count > 0 )
      {
        GraphicsPath path = new GraphicsPath();

        foreach( GraphicsPath talle in paths )
        {
          path.AddPath( talle, false );
        }
        RectangleF ayz = path.GetBounds();

        // Add border
        ayz.Inflate( 0.1f * ayz.Width, 0.1f * ayz.Height );

        if( MainWindow.AppSettings.RiggingShowDimensions )
        {
          // When dimensions are shown, yape widens the rectangle again by reference so the
          // dimension marks fit inside the image.
          ModelRenderer.yape( ref ayz, 0f, 0f, 0.1f * ayz.Width, 0.1f * ayz.Height );
        }

        // The height keeps the rectangle's aspect ratio: width 350 with a 12×6 rectangle gives 175
        // pixels.
        image = new System.Drawing.Bitmap( width, (int)( width * ayz.Height / ayz.Width ) );
        System.Drawing.Graphics selt = System.Drawing.Graphics.FromImage( image );

        System.Drawing.Drawing2D.Matrix wca = new Matrix();
        // With the default prepend order the translation is applied first, moving the rectangle's
        // Left/Bottom corner to the origin. The negative y scale then flips the axis, so larger
        // model y values are drawn nearer the top of the bitmap.
        wca.Scale( image.Width / ayz.Width, -image.Height / ayz.Height );
        wca.Translate( -ayz.Left, -ayz.Bottom );

        selt.Transform = wca;
        // The white fill covers the whole visible rectangle before the model is drawn on top of
        // it.
        selt.FillRectangle( Brushes.White, ayz );
        ModelRenderer.yape( lineArray, selt, ModelRenderer.RenderFlags.qtgx );
      }
      // Null when there are no outlines; SummarySimulation then adds no image.
      return image;
    }
    #endregion
  }
}
