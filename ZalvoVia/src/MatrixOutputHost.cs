/*
 * Pairs a report context with a matrix part in two settable properties. Nothing links them, and
 * both stay null until assigned.
 */
using System.Web;
using ZalvoVia.Mvc.Host.Models;
using Welnotec.Components.Page.Matrix;

public class MatrixOutputHost
{
    private ReportContextInfo _ReportContextInfo;
    private MatrixPart _MatrixPart;


    public ReportContextInfo ReportContextInfo
    {
        get { return _ReportContextInfo; }
        set { _ReportContextInfo = value; }
    }
    public MatrixPart MatrixPart
    {
        get { return _MatrixPart; }
        set { _MatrixPart = value; }
    }

}
