/*
 * Drives the info viewer for one register transaction. SetDefaultValues clears CompList and adds
 * the register transaction component under m_RegTran. InitView(int) later fetches that component,
 * sets its number, loads it and then opens the viewer page, recording the page under the
 * "CurrentPage" state key that CleanUpStateSettings removes again. The zoom handlers take a key
 * from their first argument and open child applets, and Rule_swpExternalCharges fills a tab with
 * the external charges control.
 */
using System;
using System.Data.OleDb;
using System.Web;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Classification;
using Welririx.Core.Data;
using Welririx.Core.Language;
using Welririx.Core.Reporting;
using Welririx.Core.Search;
using Welririx.LU;
using Welririx.UI.Core.Layout;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Localization;

namespace Welririx.Cashiering
{
    /// ******************* Class ***********************
    /// <summary>
    /// Class to provide InfoViewer applet capabilities
    /// </summary>
    public class RegTransactionViewerApplet : InfoViewerApplet
    {
      /// <summary>
      /// m_RegTran is the ID that SetDefaultValues adds to CompList and that InitView(int) looks up
      /// again, so both uses must keep the same value.
      /// </summary>
      private string m_RegTran = "RegisterTransaction";
      private string m_DrawerTran = "DrawerTransaction";
      /// <summary>
      /// SetDefaultValues writes false under this key and CleanUpStateSettings removes it.
      /// </summary>
      private const string m_KeyFromPopup = "KeyFromPopup"; // Indicate whether the applet status is from popup
      /// <summary>
      /// Rebuilt from PagePath on each read; InitView opens this URL and also stores it as
      /// "CurrentPage".
      /// </summary>
      protected override string PageUrl
      {
        get { return (PagePath + "/RegTransactionViewer.aspx"); }
      }
      /// <summary>
      /// Creates a new instance of the applet class.
      /// </summary>
      public RegTransactionViewerApplet()
      {
      }

      public override Result InitView()
      {

        Result res = Result.Success;

        res = OpenWindow(PageUrl, ViewerWidth, ViewerHeight);

        // Stored even when OpenWindow failed.
        SaveStateValue("CurrentPage", PageUrl);

        return res;
      }

      public Result InitView(int iRegNo)
      {
        Result res = Result.Success;
        
        InitInfoViewer(iRegNo, m_RegTran);

        //ok, set up the layout based on the layout provided in the grid component
        IRegisterTransaction TransComp = (IRegisterTransaction)CompList.GetByID(m_RegTran);
        // Set before LoadByKey so that the load sees this register transaction number.
        TransComp.RegisterTransactionNumber = iRegNo;

        // The load result replaces the initial Success. The window below is opened even if loading
        // failed, and the two results are combined with +=.
        res = TransComp.LoadByKey();

         // initialize the viewer
        res += InitView();

        return res;
      }

      /// <summary>
      /// Performs necessary initialization of applet based on current state.
      /// </summary>
      protected override Result InitialLoad()
      {
        Result res = Result.Success;

        res+=base.InitialLoad();  //set viewer

        return res;
      }

      /// <summary>
      /// Sets default values required for the applet.
      /// </summary>
      protected override Result SetDefaultValues()
      {
        Result res = base.SetDefaultValues();
        
        // Defaults are added only when the base defaults succeeded; otherwise the base result is
        // returned unchanged.
        if (res.IsSuccess)
        {
          // save "fromPopup" flag.
          SaveStateValue(m_KeyFromPopup, false);

          // clear out any previously set up stuff....
          if (CompList != null)
          {
            CompList.Clear();
          }

          // Because the list is cleared first, repeated calls leave one register transaction
          // component under m_RegTran.
          CompList.Add("Welririx.Cashiering.RegisterTransaction", m_RegTran);
          

        }

        return res;
      }

      /// <summary>
      /// Clean up the state setting used only by this applet
      /// </summary>
      protected override void CleanUpStateSettings()
      {
        base.CleanUpStateSettings();
        ClearStateValue(m_KeyFromPopup);
        ClearStateValue("CurrentPage");
      }

      #region Zoom Rules

      public Result OnZoomRecord(params object[] objs)
      {
        Result res = Result.Success;

        ICharge charge = ServerApplication.NewComponent("Welririx.Cashiering.Charge", CurrentUser) as ICharge;
        if (objs != null && objs.Length > 0)
        {
          charge.ChargeKey = Converter.CastToInt(objs[0]);
          res += charge.LoadByKey();

          // Escrow account charges pass BackOfficeRecordKey to the child applet named by
          // charge.Detail, and every other charge type passes ParentKey. With no arguments nothing
          // is loaded and Success is returned.
          if (charge.ChargeSetup.ChargeType!="EscrowAccount")
          {
            
            res += CallChildApplet(charge.Detail, null, charge.ParentKey);
          }
          else
          {
            res += CallChildApplet(charge.Detail, null, charge.BackOfficeRecordKey);
          }

        }
        return res;
      }

      public Result OnZoomDetails(params object[] objs)
      {
        Result res = Result.Success;
        ICharge charge = ServerApplication.NewComponent("Welririx.Cashiering.Charge", CurrentUser) as ICharge;
        if (objs != null && objs.Length > 0)
        {
          charge.ChargeKey = Converter.CastToInt(objs[0]);
          res += charge.LoadByKey();
          // The loaded charge object itself, not its key, is handed to the external charge viewer,
          // and only when IsLoaded is true.
          if (charge.IsLoaded)
          {
            res += CallChildApplet("Welririx.Cashiering.ExternalChargeViewerApplet", null, charge);
          }
        }
        return res;
      }

      public Result OnZoomDrawerTransaction(params object[] objs)
      {
        Result res = Result.Success;

        if (objs != null && objs.Length > 0)
        {
          int cashDrawerTransactionKey = Converter.CastToInt(objs[0]);
          // No load happens here; the first argument is converted to an int and passed on
          // unchanged as the child applet's argument.
          res += CallChildApplet("Welririx.Cashiering.DrawerTransactionViewerApplet", null, cashDrawerTransactionKey);
        }

        return res;
      }


      #endregion

      #region Rule_swpExternalCharges

      public Result Rule_swpExternalCharges(params object[] keys)
      {
        // keys[0] must be a string. It is passed to FillTab together with the viewer's source ID
        // and the external charges control path.
        return FillTab(base.VContext.SourceID, (string)keys[0], PagePath + "/RegTransTabExternalCharges.ascx");
      }
      #endregion
    }

}
