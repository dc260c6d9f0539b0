/*
 * Holds a report type and paper size fixed at construction and exposes them through IReport, along
 * with a title derived from the report type.
 */
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Report;
using System;

namespace Belnedex.Seacd.Revit.Plugin.Report
{
    public class CommonRevitReport : IReport
    {
        #region -- constructors --
        public CommonRevitReport(SefrConstants.ReportTypes reportType, Belnedex.Seacd.Model.ModelConstants.PaperSizeTypes paperSizeType)
        {
            this.ReportType = reportType;
            this.PaperSizeType = paperSizeType;
        }
        #endregion

        #region -- properties --

        public SefrConstants.ReportTypes ReportType { get; }
        /// <summary>
        /// Title is computed on each read by StringUtilities.DisplayName from ReportType and has no
        /// stored value of its own.
        /// </summary>
        public String Title { get => AlriDex.Common.StringUtilities.DisplayName(this.ReportType); }
        public Belnedex.Seacd.Model.ModelConstants.PaperSizeTypes PaperSizeType { get; }
        #endregion
    }
}
