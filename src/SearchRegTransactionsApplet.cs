/*
 * Searches register transactions, voids selected payment transactions after an authorization
 * check, and prints receipts. SetDefaultValues registers three components in CompList: the filter
 * drawer, a register transaction and the cashiering setup. InitView(object) loads a drawer, flags
 * the lookup as coming from a register, then calls InitView(), which sets CurrentPage. InitialLoad
 * branches on CurrentPage. On the search page it renders the licensed search controls and may
 * prefill locked filters and run PerformSearch2. On the void page it prefills credentials. For
 * voiding, OnVoidTransaction saves the selection as the "VoidList" state value and opens the
 * modal, OnVoidComplete authorizes and voids each entry, and OnVoidClose returns to the search
 * page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Welririx.Core.Business;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web;
using Welririx.Resources;
using Welririx.Search;

namespace Welririx.Cashiering
{
	/// <summary>
	/// Keeps its settings in applet state through GetStateValue and SaveStateValue, so values
	/// survive between requests until CleanUpStateSettings clears them.
	/// </summary>
	public class SearchRegTransactionsApplet : SearchApplet
	{
		#region constants
		/// <summary>
		/// State key whose value is the string "True" or "False", not a bool. SetDefaultValues
		/// writes "False", InitView(object) writes "True", and LoadActiveDrawer compares the text
		/// against "True".
		/// </summary>
		const string m_SVLookupFromRegister = "LookupFromRegister";
		/// <summary>
		/// State key for the client-ID prefix of the search group box. It is prepended to control
		/// names when values are written back into decorated controls.
		/// </summary>
		const string m_Decorator = "DecoratorID";
		/// <summary>
		/// Access paths are built as this prefix, then the register group, then "/Cash
		/// Register/Void Register Transaction". For example, group "Main" gives
		/// "Cashiering/Register Groups/Main/Cash Register/Void Register Transaction".
		/// </summary>
		private const string m_sAccessPath = "Cashiering/Register Groups/";
		/// <summary>
		/// CompList ID of the cashiering setup, which is added only when its load finds a row.
		/// </summary>
		const string m_sCashieringSetup = "CashieringSetup";
		/// <summary>
		/// CompList ID of the register transaction that holds the drawer and register chosen in
		/// InitView(object).
		/// </summary>
		const string m_sRegisterTransaction = "RegisterTransaction";

        // adls8.4 add reason code
        private const string IDC_VOID_REASON = "ebVoidReason";
		#endregion

        /// <summary>
        /// CompList ID of the drawer component that SetDefaultValues registers and oDrawerToFilter
        /// reads.
        /// </summary>
        const string s_DrawerToFilter = "DrawerToFilter";
        /// <summary>
        /// Cache for oDrawerToFilter. It stays null until the property first reads the component
        /// from CompList.
        /// </summary>
        ICashDrawer m_DrawerToFilter = null;

		#region properties
		protected override string PageUrl
		{
			// Page path plus the search control's file name. InitView passes it to the base class.
			get{return base.PagePath + "/SearchRegTransactions.ascx";}
		}

		/// <summary>
		/// Returns an empty string when nothing has been saved. Concatenations such as DecoratorID
		/// + "SearchEdit_ebRegisterID" then fall back to the bare control name.
		/// </summary>
		protected string DecoratorID
		{
			get
			{
				return GetStateValue(m_Decorator) != null ? (string)GetStateValue(m_Decorator) : "";
			}
			set
			{
				SaveStateValue(m_Decorator, value);
			}
		}
		
		/// <summary>
		/// Holds "SearchRegTransactions.ascx" or "VoidRegTransactionAdd.aspx" so that InitialLoad
		/// knows which page's controls to prepare. It is set by InitView, OnVoidTransaction and
		/// OnVoidClose.
		/// </summary>
		protected string CurrentPage
		{
			get { return (string)GetStateValue("CurrentPage"); }
			set { SaveStateValue("CurrentPage", value);}
		}

        /// <summary>
        /// Reads the drawer from CompList on first use and caches it. It therefore depends on
        /// SetDefaultValues having added a CashDrawer under s_DrawerToFilter.
        /// </summary>
        protected ICashDrawer oDrawerToFilter
        {
            get
            {
                if (m_DrawerToFilter == null)
                {
                    m_DrawerToFilter = CompList.GetByID(s_DrawerToFilter) as ICashDrawer;
                }
                return m_DrawerToFilter;
            }
            set { m_DrawerToFilter = value; }
        }
		#endregion
		
		#region basic applet functions
		protected override Result SetDefaultValues() 
		{
            // The drawer and the "False" lookup flag are registered even when the base defaults
            // fail. The register transaction and the setup are registered only after base success.
            Result result = Result.Success;
			result = base.SetDefaultValues();
            
            // Added before the success check so that oDrawerToFilter can resolve in
            // InitView(object) and InitialLoad whatever the base result.
            CompList.Add("Welririx.Cashiering.CashDrawer", s_DrawerToFilter);

			SaveStateValue(m_SVLookupFromRegister, "False");
			if (result.IsSuccess)
			{
				IRegisterTransaction objRegisterTransaction = NewComponent("Welririx.Cashiering.RegisterTransaction",
					CurrentUser) as IRegisterTransaction;

				if (objRegisterTransaction != null)
				{
                    CompList.Add(objRegisterTransaction, m_sRegisterTransaction);
				}

                // adls8.4 use component to get cashiering setup
                ICashieringSetup objCashieringSetup = NewComponent("Welririx.Cashiering.CashieringSetup", CurrentUser) as ICashieringSetup;
                if (objCashieringSetup != null)
                {
                    // Accumulated into result, so the IsNoDataFound test below sees the combined
                    // result of the base call and this load.
                    result += objCashieringSetup.LoadByKey();
                    // When no setup row exists the component is not registered. LoadActiveDrawer
                    // then finds no setup and skips prefilling, though it still searches.
                    if (!result.IsNoDataFound)
                        CompList.Add(objCashieringSetup, m_sCashieringSetup);
                }
			}
			return result;
		}

		public override Result InitView()
		{
            Result result = Result.Success;
			// Set before the base call so that InitialLoad, reached from it, takes the search-page
			// branch.
			CurrentPage = "SearchRegTransactions.ascx";
			result = base.InitView(false,PageUrl); 
			return result;
		}

        public override Result InitView(object iDrawerKey)
        {
            // Loads the drawer to filter by, marks the lookup as coming from a register, and
            // points the registered register transaction at the same drawer and its register. The
            // final assignment replaces the accumulated result with InitView()'s result.
            Result result = Result.Success;

            // Key set on the cached filter component. LoadActiveDrawer later reads its
            // CashDrawerKey and CashRegister.RegisterID.
            this.oDrawerToFilter.CashDrawerKey = Converter.CastToInt(iDrawerKey);
            result += this.oDrawerToFilter.LoadByKey();

            // Makes LoadActiveDrawer prefill and lock the register or cashier filter and the
            // drawer filter.
            SaveStateValue(m_SVLookupFromRegister, "True");

            IRegisterTransaction oRegisterTransaction = (IRegisterTransaction)CompList.GetByID(m_sRegisterTransaction);
			if (oRegisterTransaction != null)
			{
				if (iDrawerKey != null)
				{
                    // A direct unboxing cast, so iDrawerKey must hold a boxed int here, unlike the
                    // Converter call above.
                    oRegisterTransaction.CashDrawer.CashDrawerKey = (int)iDrawerKey;
                    result += oRegisterTransaction.CashDrawer.LoadByKey();
					// The register is copied from the drawer only when every accumulated step so
					// far succeeded. PerformSearch2 later reads this drawer's key.
					if (result.IsSuccess)
                        oRegisterTransaction.CashRegister = oRegisterTransaction.CashDrawer.CashRegister;
				}
				else
                    oRegisterTransaction.CashDrawer = null;
			}

            result = this.InitView();
            return result;
        }

		protected override Result InitialLoad()
		{
            Result result = Result.Success;
			result = base.InitialLoad();
			if (result.IsSuccess)
			{
                // Titles the view tab before either page branch runs.
                result += Page.AddCommand(new CmdSetViewTabTitle("Lookup Register Transactions", Page.ViewId));

                // Adls8.4 re-structured decorator name hard-coding
                if (CurrentPage.Equals("SearchRegTransactions.ascx"))
                {
                    // Derives the decorator prefix from the group box's client ID. For
                    // "ctl00_searchBlock_gbRegTranSearch" the index is 18, which gives
                    // "ctl00_searchBlock_".
                    GroupBox gbRegTranSearch = (GroupBox)FindControl("gbRegTranSearch");
                    if (gbRegTranSearch != null)
                    {
                        int iSearchFromBlocIndex = gbRegTranSearch.ClientID.IndexOf("gbRegTranSearch");
                        // An index of 0 means the box has no prefix, and -1 means no match. In
                        // both cases the previously saved DecoratorID is left as it is.
                        if (iSearchFromBlocIndex > 0)
                        {
                            DecoratorID = gbRegTranSearch.ClientID.Substring(0, iSearchFromBlocIndex);  //Save this to the state - we will need this to build up the criteria later on
                        }
                      }
                    // Both render helpers return a fatal result when their required controls are
                    // missing. Those results accumulate here.
                    result += RenderCDRApplicationSearch();
                    result += RenderAccountNumberSearch();

				    // The active drawer is loaded and searched only when the filter drawer's key
				    // is above 999.
				    if (oDrawerToFilter.CashDrawerKey > 999)
                    {
                        result += LoadActiveDrawer();
                    }
                }
                else if (CurrentPage.Equals("VoidRegTransactionAdd.aspx"))
                {
                    // adls8.4 use ID instead of name for explicit control type casting
			        EditBox eb = FindControl("ebUserName") as EditBox;
                    // Void page: prefills and locks the credential boxes only when the current
                    // user has the void right for every selected transaction's register group.
                    EditBox ebPassword = FindControl("ebPassword") as EditBox;
                    if (eb != null && ebPassword != null)
                    {
                        bool bIsAuthorized = true;
                        // Hashtable saved by OnVoidTransaction. Its keys are the selected
                        // transaction numbers.
                        Hashtable htVoids = this.GetStateValue("VoidList") as Hashtable;
                        IDictionaryEnumerator oVoidsEnumerator = htVoids.GetEnumerator();
                        // A single component is reused, and its key is reset and reloaded for each
                        // selected transaction.
                        IRegisterTransaction RegTran = (IRegisterTransaction)ServerApplication.NewComponent("Welririx.Cashiering.RegisterTransaction", base.CurrentUser);
                        while (oVoidsEnumerator.MoveNext())
                        {
                            RegTran.RegisterTransactionNumber = (int)oVoidsEnumerator.Key;
                            // Assigned rather than accumulated, so a failed load is not carried
                            // past this iteration.
                            result = RegTran.LoadByKey();

                            // Stops at the first register group lacking the right, which leaves
                            // the credential boxes editable for another user's login.
                            if (!CurrentUser.HaveAccRight(m_sAccessPath + RegTran.CashRegister.RegisterGroupSetupKey.RegisterGroup + "/Cash Register/Void Register Transaction"))
                            {
                                bIsAuthorized = false;
                                break;
                            }
                        }

                        if (bIsAuthorized)
                        {
                            eb.Value = CurrentUser.UserName;
                            // The box shows a placeholder rather than the real password.
                            // OnVoidComplete does not read the entered password when the current
                            // user already holds the right.
                            ebPassword.Value = "******";
                            eb.Enabled = false;
                            ebPassword.Enabled = false;
                        }
                    }
                }
            } 
            return result;
		}

        public Result OnRegisterIdClicked()
        {
            Result result = Result.Success;
            // When the child register search closes, RegisterSearchClosed receives the chosen
            // register key.
            result = CallChildApplet("Welririx.Cashiering.RegisterSearchApplet", new EventDelegate(RegisterSearchClosed), null);
            return result;
        }

		protected override void CleanUpStateSettings()
		{
			// Clears this applet's state keys after the base cleanup, so a later open starts from
			// SetDefaultValues again.
			base.CleanUpStateSettings();
			this.ClearStateValue(m_SVLookupFromRegister);
            this.ClearStateValue("CurrentPage");
		    this.ClearStateValue(m_Decorator); 
            if (GetStateValue("VoidList") != null)
            {
                ClearStateValue("VoidList"); // adls8.4 record void list so as to open modal for comma-seperated users
            }
		}

        // from CashRegTranVoid
        public Result OnVoidTransaction()
		{
            // Checks the grid selection before opening the void modal. Every selected transaction
            // must be a payment that is not already voided, and the first failure shows a message
            // and stops.
            Result result = Result.Success;

            // Matches the grid by a control name containing "grdTrans", so the decorated client
            // name is accepted.
            GridState gsTransactions = (GridState)GetControlValueContaining("grdTrans");
            if (gsTransactions != null)
            {
                // Keys are transaction numbers and are unboxed as int in the loop.
                Hashtable htVoids = gsTransactions.GetSelectedList(); // adsl8.4 record void list so as to open modal for comma-seperated users
                if (htVoids.Count > 0)
                {
                    bool bCanBeVoided = true;
                    IDictionaryEnumerator oVoidsEnumerator = htVoids.GetEnumerator();
                    IRegisterTransaction RegTran = (IRegisterTransaction)ServerApplication.NewComponent("Welririx.Cashiering.RegisterTransaction", base.CurrentUser);
                    while (oVoidsEnumerator.MoveNext())
                    {
                        RegTran.RegisterTransactionNumber = (int)oVoidsEnumerator.Key;
                        result = RegTran.LoadByKey();

                        // Only payments may be voided. Any other type stops the loop with the
                        // CannotVoid message.
                        if (RegTran.TransactionType != CashRegTranType.Payment)
                        {
                            result += this.DisplayMessage("CannotVoid");
                            bCanBeVoided = false;
                            break;
                        }
                        // Voiding twice is refused with the AlreadyVoided message.
                        if (RegTran.IsVoided)
                        {
                            result += this.DisplayMessage("AlreadyVoided");
                            bCanBeVoided = false;
                            break;
                        }
                    }

                    if (bCanBeVoided)
                    {
                        // Stored for InitialLoad on the void page and for OnVoidComplete.
                        // CleanUpStateSettings removes it.
                        this.SaveStateValue("VoidList", htVoids);

                        //adls8.4 build a title according to the voids size
                        string sTitle = "Void Register Transaction #";
                        // Switched before opening the modal so that InitialLoad for the modal
                        // takes the void-page branch.
                        CurrentPage = "VoidRegTransactionAdd.aspx";
						// The title number comes from RegTran after the loop, which is the last
						// key enumerated. With several selections, Hashtable order decides which
						// number appears. The modal is 400 by 260.
						result += OpenModalWindow(PagePath + "/VoidRegTransactionAdd.aspx", 400, 260, (sTitle + RegTran.RegisterTransactionNumber));
                    }
                }
                else
                    result += DisplayMessage("Select at least 1 transaction to void.");
            }
            return result;
		}

        public Result OnVoidClose()
		{
            Result result = Result.Success;
            // Restored so that the next InitialLoad prepares the search page again.
            CurrentPage = "SearchRegTransactions.ascx";
            // Closes the void modal, naming PerformSearch in the close call.
            result += CloseModalView("PerformSearch", null);
            return result;
		}

        public Result OnVoidComplete()
		{
            // Authorizes the void and performs it. If the current user holds the void right for
            // every selected register group, that user is used. Otherwise the typed login and
            // password are checked. After that, the void reason code must load and the chosen user
            // must hold the right for every group, and then each transaction is voided.
            Result result = Result.Success;
			bool bAuthentic = false;

            // Nothing further happens when page validation fails.
            if (ValidatePageControls())
            {
                string sLogin = GetControlValue("ebUserName").ToString();
                string sPassword = GetControlValue("ebPassword").ToString();

                // By default set the password to be false
                bool boolPassMatch = false;
                bool isAccessGranted = false;

                // Create an access user component
                IAccessUser objAccessUser;
                // The access-user component comes from the current user's provider. It is later
                // loaded as the current user or as the typed login.
                result = ServerApplication.NewUserComponent(this.CurrentUser.GetProvider(), out objAccessUser);

                // Check if the current user has the rights to void the transaction.
                bool bVoidRight = true;
                Hashtable htVoids = this.GetStateValue("VoidList") as Hashtable;
                IDictionaryEnumerator oVoidsEnumerator = htVoids.GetEnumerator();
                IRegisterTransaction RegTran = (IRegisterTransaction)ServerApplication.NewComponent("Welririx.Cashiering.RegisterTransaction", base.CurrentUser);
                // First pass: checks the current user's rights group by group and stops at the
                // first group lacking the right.
                while (oVoidsEnumerator.MoveNext()) //adls8.4 check registration transaction applicable to each void
                {
                    RegTran.RegisterTransactionNumber = (int)oVoidsEnumerator.Key;
                    result = RegTran.LoadByKey();

                    if (!CurrentUser.HaveAccRight(m_sAccessPath + RegTran.CashRegister.RegisterGroupSetupKey.RegisterGroup + "/Cash Register/Void Register Transaction"))
                    {
                        bVoidRight = false;
                        break; // adls8.4: there is a setup problem for this function, bail out
                    }
                }

                // Handle case of an authenticated user who has the right to void
                // the transactions
                if (bVoidRight)
                {
                    // The current user holds the right, so the typed credentials are ignored and
                    // access is granted without a password check.
                    objAccessUser.UserName = CurrentUser.UserName;
                    result += objAccessUser.Load();
                    isAccessGranted = true;
                }
                else
                {
                    // Otherwise the typed login is loaded and then its password is compared. Each
                    // step runs only while result is still a success.
                    if (sLogin != null && sPassword != null)
                    {
                        if (result.IsSuccess)
                        {
                            objAccessUser.UserName = sLogin;
                            result += objAccessUser.Load();
                        }

                        if (result.IsSuccess)
                        {
                            // A load can succeed and still report the no-data code. That case is
                            // treated as an unknown user name and skips the password comparison.
                            if (result.Code == Result.NoDataFound.Code)
                            {
                                result += Page.AddCommand(new CmdSetValidationMsg(
                                    "ebUserName", sLogin + "is not a valid user name."));
                                boolPassMatch = false;
                            }
                            else
                            {
                                boolPassMatch = true;
                            }
                        }
                    }

                    if (result.IsSuccess)
                    {
                        if (boolPassMatch)
                        {
                            // ComparePassword sets isAccessGranted. A mismatch leaves it false and
                            // shows a message on the password box.
                            result += objAccessUser.ComparePassword(sPassword, out isAccessGranted);
                            if (result.IsSuccess)
                            {
                                if (isAccessGranted == false)
                                {
                                    result += Page.AddCommand(new CmdSetValidationMsg(
                                        "ebPassword", "Password entered is not valid."));
                                }
                            }
                        }
                    }
                }

                if (isAccessGranted == true)
                {
                    // The reason is looked up by the code typed into ebVoidReason.
                    IVoidReason oVoidReason = ServerApplication.NewComponent(
                        "Welririx.Cashiering.VoidReason", base.CurrentUser) as IVoidReason;
                    oVoidReason.Code = GetControlValue(IDC_VOID_REASON).ToString();
                    result += oVoidReason.LoadByID();
                    // IsLoaded, not result success, decides whether the code exists. An unknown
                    // code shows a message on the reason box.
                    if (((IReadOnlyComponent)oVoidReason).IsLoaded)
                    {
                        bVoidRight = true;
                        // Second pass over the same selection: the rights are now checked on the
                        // authenticated access user rather than the current user.
                        oVoidsEnumerator.Reset();

                        while (oVoidsEnumerator.MoveNext()) //adls8.4 check pay run as well as transaction accesses
                        {
                            RegTran.RegisterTransactionNumber = (int)oVoidsEnumerator.Key;
                            result = RegTran.LoadByKey();

                            if (!objAccessUser.HaveAccRight(m_sAccessPath + RegTran.CashRegister.RegisterGroupSetupKey.RegisterGroup + "/Cash Register/Void Register Transaction"))
                            {
                                bVoidRight = false;
                                break; // adls8.4: there is a setup problem for this function, bail out
                            }
                        }

                        // Third pass: reloads each transaction, attaches the reason and voids it
                        // with the access user's key. Results accumulate, so any failure keeps the
                        // modal open.
                        if (bVoidRight)
                        {
                            oVoidsEnumerator.Reset();
                            while (oVoidsEnumerator.MoveNext()) //adls8.4 check pay run as well as transaction accesses
                            {
                                RegTran.RegisterTransactionNumber = (int)oVoidsEnumerator.Key;
                                result += RegTran.LoadByKey();
                                RegTran.VoidReason = oVoidReason;
                                result += VoidRegisterTransaction(RegTran, objAccessUser.UserKey);
                            }

                            if (result.IsSuccess)
                            {
                                if (bVoidRight)
                                {
                                    // The modal is closed, and the search page restored, only when
                                    // every void succeeded.
                                    result += this.OnVoidClose();
                                }
                            }
                        }
                        else
                        {
                            // The authenticated login lacks the void right for at least one
                            // selected register group.
                            result += Page.AddCommand(new CmdSetValidationMsg(
                                "ebUserName", "Employee for login does not have sufficient access to void this transaction."));
                        }
                    }
                    else
                    {
                        result += Page.AddCommand(new CmdSetValidationMsg(
                            IDC_VOID_REASON, "Invalid Void Reason Code."));
                    }
                }
            }
            return result;
		}

        /// <summary>
        /// Voids the register transaction
        /// </summary>
        /// <param name="oRegisterTransaction"></param>
        /// <param name="userKey"></param>
        /// <returns></returns>
        private Result VoidRegisterTransaction(IRegisterTransaction oRegisterTransaction, int userKey)
        {
            // Skips null or already voided transactions and returns Success for them. Otherwise it
            // loads the employee by user key and voids with that employee and the transaction's
            // reason.
            Result result = Result.Success;
            if (oRegisterTransaction != null && oRegisterTransaction.IsVoided == false)
            {
                IAccessUser oVoidReasonEmployee = (IAccessUser)this.NewComponent("Welririx.Core.AccessControl.AccessUser", CurrentUser);
                if (oVoidReasonEmployee != null)
                {
                    oVoidReasonEmployee.UserKey = userKey;
                    result = oVoidReasonEmployee.LoadByKey();
                    // Both tests are needed because a load that finds no row can still count as a
                    // success.
                    if (result.IsSuccess && !result.IsNoDataFound)
                    {
                        result = oRegisterTransaction.VoidTransaction(
                            oVoidReasonEmployee,
                            oRegisterTransaction.VoidReason);
                    }
                }
            }
            return result;
        }

		public override Result PerformSearch()
		{
            Result result = Result.Success;
			// Both range boxes must parse as integers, or the method returns Success without
			// searching. For example, From "100" with an empty To runs no search.
			int iTransNumFrom = 0;
			int iTransNumTo = 0;
			object sTransNumFrom = GetControlValueContaining("ebTransNumFrom");
		    object sTransNumTo   = GetControlValueContaining("ebTransNumTo");
		
			bool bTransNumFrom = int.TryParse(sTransNumFrom.ToString(),out iTransNumFrom);
			bool bTransNumTo = int.TryParse(sTransNumTo.ToString(),out iTransNumTo);

			if (bTransNumFrom)
			{
				if (bTransNumTo)
				{
					DBOperativeCollection oDBOpCollectionWhere = new DBOperativeCollection();

                    // Get all register groups (including licensed and non)
                    IRegisterGroupSetupCollection oRegGroupCol = NewComponent(
                        "Welririx.Cashiering.RegisterGroupSetupCollection", CurrentUser) as IRegisterGroupSetupCollection;
                    // Result is assigned, so the base search result below replaces this load
                    // result.
                    result = oRegGroupCol.Load(true);

                    // Find unlicensed reggroups and add where condition to exclude their reg trans
                    foreach (IRegisterGroupSetup oRegisterGroupSetup in oRegGroupCol)
                    {
                        // Each group the user has no access to adds a not-equal condition, which
                        // hides its transactions.
                        if (!this.CurrentUser.HasAccess(oRegisterGroupSetup.AccessItem.AccessId))
                        {
                            oDBOpCollectionWhere.Add(
                                new IDOperativeByCommonID("Cashiering",
                                    "RegisterTransaction.CashRegister.RegisterGroupSetupKey.RegisterGroup",
                                    ComparisonOperator.NotEqual, oRegisterGroupSetup.RegisterGroup));
                        }
                    }

					// Zero or a negative number means no bound on that side. For example, From 100
					// and To 0 adds only the condition number >= 100.
					if (iTransNumFrom>0)
                        oDBOpCollectionWhere.Add(new IDOperativeByCommonID("Cashiering","RegisterTransaction.RegisterTransactionNumber",ComparisonOperator.GreaterOrEqual,iTransNumFrom));
					if (iTransNumTo>0)
                        oDBOpCollectionWhere.Add(new IDOperativeByCommonID("Cashiering","RegisterTransaction.RegisterTransactionNumber",ComparisonOperator.LessOrEqual,iTransNumTo));
										
					// With no exclusions and no bounds, the plain base search runs.
					if (oDBOpCollectionWhere.Count > 0)
					{
                        result = base.PerformSearchAddingWhereOps(oDBOpCollectionWhere);
					}
					else
					{
                        result = base.PerformSearch();
					}
				}
			}

            return result;
		}
    

		/// <summary>
		/// For custom filtering rules
		/// </summary>
		/// <param name="builder">SqlBuilder used to construct the data query</param>
		/// <param name="componentCollection">List of ID's that are returned by 
		/// the search. May be null if all components are to be included.</param>
		protected override Result AddWhereCriteria(SqlBuilder builder, ref ArrayList componentCollection)
        {
            // Base criteria are added first. The billing and CDR helpers then append free-form
            // EXISTS clauses to the collection read from builder.WhereOperatives, each prefixed
            // with "AND" when that collection already has entries.
            Result result = base.AddWhereCriteria(builder, ref componentCollection);
            DBOperativeCollection oWhere = builder.WhereOperatives;

            result += GetBillingAccountSearch(ref oWhere);
			result += GetCDRApplicationSearch(ref oWhere);

            return result;
		}

        public Result PerformSearch2()
		{
            // Search used for drawer lookups: it filters by register ID and cashier when they are
            // entered, always by the drawer of the registered transaction, and excludes
            // transaction type 'N' and unlicensed register groups.
            Result result = Result.Success;
			string sRegisterID = NullDefault.StringDefault;
			string sCashier = NullDefault.StringDefault;
            string sDrawerFilter = NullDefault.StringDefault;
			IRegisterTransaction objRegTrans = (IRegisterTransaction)CompList.GetByID(m_sRegisterTransaction); //get or create a RegisterTransactions component
			
			if (objRegTrans != null)
			{
				// The decorated control values are converted to strings and compared against ""
				// below, so empty boxes add no condition.
				sRegisterID = Converter.CastToString(GetControlValueContaining("SearchEdit_ebRegisterID"));
				sCashier    = Converter.CastToString(GetControlValueContaining("SearchEdit_ebCashier"));
				// The drawer key comes from the register transaction's CashDrawer set in
				// InitView(object).
				sDrawerFilter = objRegTrans.CashDrawer.CashDrawerKey.ToString();

                DBOperativeCollection oWhere = new DBOperativeCollection();

                // Get all register groups (including licensed and non)
                IRegisterGroupSetupCollection oRegGroupCol = this.NewComponent(
                    "Welririx.Cashiering.RegisterGroupSetupCollection", CurrentUser) as IRegisterGroupSetupCollection;
                result = oRegGroupCol.Load(true);

                // Find unlicensed reggroups and add where condition to exclude their reg trans
                foreach (IRegisterGroupSetup oRegisterGroupSetup in oRegGroupCol)
                {
                    if (!this.CurrentUser.HasAccess(oRegisterGroupSetup.AccessItem.AccessId))
                    {
                        oWhere.Add(
                            new IDOperativeByCommonID("Cashiering",
                                "RegisterTransaction.CashRegister.RegisterGroupSetupKey.RegisterGroup",
                                ComparisonOperator.NotEqual, oRegisterGroupSetup.RegisterGroup));
                    }
                }

				if (sRegisterID != "")
                    oWhere.Add(new IDOperativeByCommonID("Cashiering","RegisterTransaction.CashRegister.RegisterID",ComparisonOperator.Equal,sRegisterID));
				if (sCashier != "")
                    oWhere.Add(new IDOperativeByCommonID("Cashiering","RegisterTransaction.Cashier.EmployeeID",ComparisonOperator.Equal,sCashier));
				
                // Added unconditionally, so results are always limited to one drawer.
                oWhere.Add(new IDOperativeByCommonID("Cashiering","RegisterTransaction.CashDrawer.CashDrawerKey",ComparisonOperator.Equal,sDrawerFilter));

                //Leave out transactions of type 'N'
                oWhere.Add(new IDOperativeByCommonID("Cashiering", "RegisterTransaction.TransactionType", ComparisonOperator.NotEqual, 'N')); 
				
				
                // Searches with only these operatives. The range boxes used by PerformSearch play
                // no part here.
                result += this.PerformSearchAddingWhereOps(oWhere);
			}

            return result;
		}
			
		#endregion

		public Result RegisterSearchClosed(params object[] key)
		{
            // key[0] is the register key returned by the child search. No key, as on cancel,
            // changes nothing.
            Result result = Result.Success;
			if (key.Length > 0 )
			{
                ICashRegister oRegister = NewComponent("Welririx.Cashiering.CashRegister", CurrentUser) as ICashRegister;
                if (oRegister != null)
                {
                    oRegister.CashRegisterKey = Converter.CastToInt(key[0]);
                    result = oRegister.LoadByKey();
                    if (result.IsSuccess)
                    {
                        // Done to supporting hidden legacy decorators
                        this.SetControlValue(DecoratorID + "SearchEdit_ebRegisterID",
                            oRegister.RegisterID);
                    }
                }
			}
            return result;
        }

        public Result OnReceiptPrint()
        {
            // Prints the one selected transaction. A reversal prints its referenced transaction
            // with the Reversal type, a payment prints itself, and any other type shows
            // CannotPrint.
            Result result = Result.Success;

            // Get the grid list, only if nothing is checked off
            GridState gsTransactions = (GridState)GetControlValueContaining("grdTrans");

            // There should only be one key
            if (gsTransactions != null && gsTransactions.SelectedKey != null)
            {
                // Created without a user argument, unlike the other NewComponent calls here.
                IRegisterTransaction oRegTran = NewComponent("Welririx.Cashiering.RegisterTransaction") as IRegisterTransaction;
                if(oRegTran!=null)
                {
                    // SelectedKey must hold a boxed int transaction number.
                    oRegTran.RegisterTransactionNumber = (int)gsTransactions.SelectedKey;

                    result = oRegTran.LoadByKey();
                    // The success test alone is not enough because a no-data load can still
                    // succeed.
                    if (result.IsSuccess && !result.IsNoDataFound)
                    {
                        //if the reg Trans selected is a pment or REvrsonal then print
                        if (oRegTran.TransactionType == CashRegTranType.Payment || oRegTran.TransactionType == CashRegTranType.Reversal)
                        {
                            //if reg tran selected is a REVERSAL then print the reference transaction first
                            if (oRegTran.TransactionType == CashRegTranType.Reversal)  
                            {
                                // Passes the referenced transaction's number together with
                                // CashRegTranType.Reversal to the print applet.
                                result += CallChildApplet("Welririx.Cashiering.PrintReceiptApplet", null, oRegTran.ReferenceTransactionNumber.RegisterTransactionNumber, false, CashRegTranType.Reversal);
                            }
                            else
                            {
                                result += CallChildApplet("Welririx.Cashiering.PrintReceiptApplet", null, oRegTran.RegisterTransactionNumber, false, CashRegTranType.Payment);
                            }
                        }
                        else //anyting other than PMT or REV
                        {
                            DisplayMessage("CannotPrint");
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Shows the CDR application search controls for the licensed modules
        /// </summary>
        /// <returns></returns>
        private Result RenderCDRApplicationSearch()
        {
            // Shows the application number box and family dropdown when the user holds any of the
            // seven CDR licenses, adding one dropdown item per license. Without those licenses
            // both are hidden. If either control is missing, a fatal result is returned.
            Result result = Result.Success;

            EditBox   edbAPNO        = FindControl("SearchEdit_edbAPNO") as EditBox;
            DropDownBox ddbACC        = FindControl("SearchCombo_ddbCDRFamily") as DropDownBox;

            if (edbAPNO != null && ddbACC != null)
            {
                if (CurrentUser.HasLicense("CDR Building Permits") || CurrentUser.HasLicense("CDR Licensing") ||
                   CurrentUser.HasLicense("CDR Code Enforcement") || CurrentUser.HasLicense("CDR Planning") ||
                   CurrentUser.HasLicense("CDR Project") || CurrentUser.HasLicense("CDR Trade Licensing") ||
                   CurrentUser.HasLicense("CDR Use"))
                {
                    edbAPNO.Visible = true;
                    ddbACC.Visible = true;

                    if (CurrentUser.HasLicense("CDR Building Permits"))
                    {
                        // Each item value matches a case in GetCDRApplicationSearch's switch. For
                        // example, "7" selects CDR_BUILDING.BLDGAPPL and "6" selects
                        // CDR_BUSINESSLICENSE.LICAPPL.
                        ddbACC.Items.Add(new DropDownItem("Building Permit", "7", null));
                    }
                    if (CurrentUser.HasLicense("CDR Licensing"))
                    {
                        ddbACC.Items.Add(new DropDownItem("Business License", "6", null));
                    }
                    if (CurrentUser.HasLicense("CDR Code Enforcement"))
                    {
                        ddbACC.Items.Add(new DropDownItem("Case", "4", null));
                    }
                    if (CurrentUser.HasLicense("CDR Planning"))
                    {
                        ddbACC.Items.Add(new DropDownItem("Planning Application", "3", null));
                    }
                    if (CurrentUser.HasLicense("CDR Project"))
                    {
                        ddbACC.Items.Add(new DropDownItem("Project Application", "8", null));
                    }
                    if (CurrentUser.HasLicense("CDR Trade Licensing"))
                    {
                        ddbACC.Items.Add(new DropDownItem("Trade License", "5", null));
                    }
                    if (CurrentUser.HasLicense("CDR Use"))
                    {   
                        ddbACC.Items.Add(new DropDownItem("Use Permit", "2", null));
                    }

                    
                }
                else
                {
                    edbAPNO.Visible = false;
                    ddbACC.Visible = false;
                }
            }
            else
            {
                // Fatal because GetCDRApplicationSearch reads both controls when building
                // criteria.
                result += new Result(-1L, ResultSeverity.ErrorFatal,
                     "The following controls are required to exist on the page: \"edbAPNO\" \"ddbCDRFamily\".");
            }

            return result;
        }

        private Result RenderAccountNumberSearch()
        {
            // The account number box is shown only with the Billing license. A missing control is
            // fatal only for licensed users.
            Result result = Result.Success;
            if (CurrentUser.HasLicense("Billing"))
            {
                EditBox edbAccountNumber = FindControl("SearchEdit_ebAccountNumber") as EditBox;
                if (edbAccountNumber != null)
                {
                    edbAccountNumber.Visible = true;
                }
                else
                {
                    result += new Result(-1L, ResultSeverity.ErrorFatal,
                        "The following controls are required to exist on the page: \"ebAccountNumber\".");
                }
            }
            return result;
        }

        /// <summary>
        /// Search for application number exists in CDR
        /// </summary>
        /// <param name="oWhere"></param>
        /// <returns></returns>
        private Result GetCDRApplicationSearch(ref DBOperativeCollection oWhere)
        {
            // Adds an EXISTS clause tying the transaction to a CDR application through its
            // charges. It is added only when both an application reference and a family code are
            // present.
            Result result = Result.Success;

            // A null control value becomes an empty string, so the empty test below also covers a
            // missing control.
            object oAppRef = GetControlValueContaining("SearchEdit_edbAPNO") ?? string.Empty;
            object oAccCode = GetControlValue(GetDecoratedName("SearchCombo_ddbCDRFamily"));



            if (oAppRef.ToString() != string.Empty && oAccCode != null)
            {
                int intAccCode = Converter.CastToInt(oAccCode);

                string sTableName = string.Empty;
                string sCriteriaName = "APNO";
                // Chooses the table and column from the family code. For example, 6 gives
                // CDR_BUSINESSLICENSE.LICAPPL with LICENSENO, and 7 gives CDR_BUILDING.BLDGAPPL
                // with APNO. Any other code returns without a condition.
                switch (intAccCode)
                {
                    case 7:  //Welririx.CDR.Building
                        sTableName = "CDR_BUILDING.BLDGAPPL";
                        break;
                    case 6: //Welririx.CDR.Licensing
                        sTableName = "CDR_BUSINESSLICENSE.LICAPPL";
                        sCriteriaName = "LICENSENO";
                        break;
                    case 4: //Welririx.CDR.CodeEnforcement
                        sTableName = "CDR_CODEENFORCEMENT.CASEINFO";
                        break;
                    case 3: //Welririx.CDR.Planning
                        sTableName = "CDR_PLANNING.PLANAPPL";
                        break;
                    case 8:
                        sTableName = "CDR_PROJECT.PROJAPPL";//Welririx.CDR.Project
                        break;
                    case 5:
                        sTableName = "CDR_TRADELICENSE.TRADELICENSE";//Welririx.CDR.TradeLicense
                        sCriteriaName = "LICENSENO";
                        break;
                    case 2:
                        sTableName = "CDR_USE.USEAPPL";//Welririx.CDR.UseApplication
                        break;
                    default:
                        return result;
                }
                // The clause is correlated on REGISTERTRANSACTION.REGTRANNO. Single quotes are
                // doubled, so O'Neil becomes O''Neil. UPPER on both sides makes LIKE
                // case-insensitive, and '%' typed by the user acts as a wildcard.
                oWhere.Add(new IDOpFreeForm(string.Format(
                    @"{0} EXISTS( SELECT 0 FROM CASHIERING.CHARGE CHARGE 
INNER JOIN CASHIERING.INTERNALCHARGE INTERNAL ON (CHARGE.INTERNALCHARGE = INTERNAL.INTERNALCHARGESKEY) 
INNER JOIN CDR.AP APPLICATION ON (INTERNAL.APKEY = APPLICATION.APKEY)
 INNER JOIN {1} CDRSPECIFIC ON (APPLICATION.APKEY=CDRSPECIFIC.APKEY) 
WHERE CDRSPECIFIC.APKEY <> 1 AND UPPER(CDRSPECIFIC.{2}) LIKE UPPER('{3}')
AND CHARGE.REGTRANNO = REGISTERTRANSACTION.REGTRANNO )",
                    oWhere.Count > 0 ? "AND" : string.Empty,
                    sTableName,
                    sCriteriaName,
                    oAppRef.ToString().Replace("'", "''"))));
            }
            return result;
        }

        /// <summary>
        /// builds WHERE criteria based on the account number entered
        /// </summary>
        /// <param name="oWhere"></param>
        /// <returns></returns>
        private Result GetBillingAccountSearch(ref DBOperativeCollection oWhere)
        {
            Result result = Result.Success;

            // Adds the account condition only for Billing licensees who entered an account number.
            // Like the CDR helper, it correlates charges to REGISTERTRANSACTION.REGTRANNO and
            // doubles single quotes.
            if (CurrentUser.HasLicense("Billing"))
            {
                object oAccountNumber = GetControlValueContaining("ebAccountNumber");
                if (oAccountNumber != null && oAccountNumber.ToString() != string.Empty)
                {
                    oWhere.Add(new IDOpFreeForm(string.Format(
                        @"{0} EXISTS(SELECT 0 FROM CASHIERING.CHARGE CHARGE 
INNER JOIN CASHIERING.INTERNALCHARGE INTERNAL ON (CHARGE.INTERNALCHARGE = INTERNAL.INTERNALCHARGESKEY) 
INNER JOIN BILLING.ACCOUNT ACCOUNT ON (INTERNAL.ACCTKEY= ACCOUNT.ACCOUNTKEY) 
WHERE ACCOUNT.ACCOUNTKEY <> 1 AND UPPER(ACCOUNT.ACCOUNTNUMBER) LIKE UPPER('{1}')
AND CHARGE.REGTRANNO = REGISTERTRANSACTION.REGTRANNO)",
oWhere.Count > 0 ? "AND" : string.Empty,
oAccountNumber.ToString().Replace("'", "''"))));
                }
            }

            return result;
        }

        public Result OnAccountNumberCustomPopupClick()
        {
            Result result = Result.Success;
            // Passes the text of the control that raised the event. OnAccountNumberPopupClosed
            // writes the chosen number back to that same source control.
            string sAccountNumber = GetControlValContaining(VContext.SourceID).ToString();
            result += CallChildApplet("Welririx.Billing.AccountNumberPopupApplet",
                new EventDelegate(OnAccountNumberPopupClosed), sAccountNumber);
            return result;
        }

        public Result OnAccountNumberPopupClosed(params object[] p_SelectedAccountInfo)
        {
            Result result = Result.Success;
            // Uses the first selected row's "Account.Number" cell from the returned grid state.
            // Anything that is not a GridState is ignored.
            if (p_SelectedAccountInfo.Length > 0)
            {
                GridState selectedAccount = p_SelectedAccountInfo[0] as GridState;
                if (selectedAccount != null)
                {
                    GridState.GridRow row = selectedAccount.SelectedRows[0];
                    string sAccNumber = Converter.CastToString(row.Cells["Account.Number"].Value);
                    result = SetControlValueContaining(VContext.SourceID, sAccNumber);
                }
            }
            return result;
        }

        /// <summary>
        /// Search for change due (self ajusting payment)
        /// </summary>
        /// <param name="iRegTran"></param>
        /// <returns></returns>
        private Result CheckForChange(int iRegTran)
        {
            Result result = Result.Success;
            decimal decAmntDue = .00m;
            IDrawerTransactionCollection oDrawerTranSet = ServerApplication.NewComponent(
                "Welririx.Cashiering.DrawerTransactionCollection") as IDrawerTransactionCollection;
            if (oDrawerTranSet != null)
            {
                DBOperativeCollection oWhere = new DBOperativeCollection();
                string sTransType = CashDrawerTranType.Reversal.ToString().Substring(0, 1);


                if (iRegTran > 1)
                {
                    oWhere.Add(new IDOperativeByCommonID("Cashiering",
                        "DrawerTransaction.RegisterTransaction.RegisterTransactionNumber",
                        ComparisonOperator.Equal, iRegTran));

                    oWhere.Add(new IDOperativeByCommonID("Cashiering",
                        "DrawerTransaction.TransactionType", ComparisonOperator.Equal, sTransType));
                }

                result = oDrawerTranSet.Load(oWhere);

                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    foreach (IDrawerTransaction oDrawTran in oDrawerTranSet)
                    {
                        decAmntDue += oDrawTran.TransactionAmount;
                    }
                    string sMessage = "A cash amount of $" + decAmntDue + " was returned to the customer as change from this payment. " +
                        "A charge is needed if the change has not been recovered from the customer.";

                    result += this.OpenMessageBox(sMessage,
                        CmdShowMessageBox.MessageBoxType.yesno,null,CmdShowMessageBox.MessageBoxButton.ok);
                }
            }
            return result;
        }

        /// <summary>
        /// Helper to find grid object with partial grid name match
        /// </summary>
        /// <param name="sGridID"></param>
        /// <returns></returns>
        private GridState FindGridState(string sGridID)
        {
            string sPostfix = "_" + sGridID;
            // loop through all control values
            IDictionaryEnumerator enumDictionary = this.VContext.ControlValues.GetEnumerator();
            while (enumDictionary.MoveNext())
            {
                // if we find a key that matches
                if (enumDictionary.Key.ToString() == sGridID ||
                    enumDictionary.Key.ToString().IndexOf(sPostfix) != -1)
                {
                    // if the value of the key is of GridState type
                    if (enumDictionary.Value.GetType().FullName == "Welririx.UI.Web.Controls.GridState")
                    {
                        // Then its the Grid we're looking for
                        return (GridState)enumDictionary.Value;
                    }
                }
            }
            return null;
        }

        private Result DisplayMessage(string sMessage)
        {
            // The argument is passed as both parameters of LoadLocalString and replaced by its
            // output. The message box opens only when that call succeeds.
            Result result = Result.Success;
            result += LoadLocalString(ref sMessage, sMessage);
            if (result.IsSuccess)
            {
                result += this.OpenMessageBox(sMessage);
            }
            return result;
        }

        /// <summary>
        /// Loads up the drawer information from RegisterTransaction component and fires the search.
        /// </summary>
        /// <returns></returns>
        private Result LoadActiveDrawer()
        {
            // Prefills and locks filters from the active drawer when the lookup came from a
            // register. A shared drawer style fills the register ID, and any other style fills the
            // current employee as cashier. The drawer number is filled in either case.
            // PerformSearch2 runs whenever no step failed, even if nothing was prefilled.
            Result result = Result.Success;

            // If drawer style is set to shared drawer, then Register ID filter 
            // needs to get defaulted, otherwise set the cashier filter

            ICashieringSetup oCashSet = (ICashieringSetup)CompList.GetByID(m_sCashieringSetup);
            IRegisterTransaction oRegTran = (IRegisterTransaction)CompList.GetByID(m_sRegisterTransaction);

            if (oRegTran != null && oCashSet != null &&
                GetStateValue(m_SVLookupFromRegister).ToString().Equals("True"))
            {
                if (oCashSet.CashDrawerStyle == CashDrawerStyle.Shared)
                {
                    // RegTran.CURRENTREGISTER.REGISTERID
                    result += SetControlValue(DecoratorID + "SearchEdit_ebRegisterID",
                        oDrawerToFilter.CashRegister.RegisterID.ToString());
                    // Locked so the drawer lookup's filter cannot be edited. GetDecoratedName
                    // supplies the client name for enabling.
                    result += EnableControl(GetDecoratedName("SearchEdit_ebRegisterID"), false);
                }
                else
                {
                    // RegTran.CURRENTEMPLOYEEKEY.EMPLOYEEID
                    result += SetControlValue(DecoratorID + "SearchEdit_ebCashier",
                        CurrentUser.Employee.EmployeeID.ToString());
                    result += EnableControl(GetDecoratedName("SearchEdit_ebCashier"), false);
                }
                // RegTran.DRAWERKEY.CASHDRAWERKEY
                result += SetControlValue(DecoratorID + "SearchEdit_ebCashDrawerNum",
                    oDrawerToFilter.CashDrawerKey.ToString());
                // The drawer number box is locked too, although PerformSearch2 takes the drawer
                // from the registered transaction rather than from this box.
                result += EnableControl(GetDecoratedName("SearchEdit_ebCashDrawerNum"), false);
            }

            if (result.IsSuccess)
            {
                result += this.PerformSearch2();
            }

            return result;
        }
	}
}
