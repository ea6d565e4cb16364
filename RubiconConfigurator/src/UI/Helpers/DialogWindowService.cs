/*
 * Wraps each dialog of the configurator in a static method that packs its inputs into named Prism
 * dialog parameters and opens the registered view by name. Every method goes through showDialog,
 * which resolves the dialog service from the running PrismApplication's container on each call, so
 * the application must be started before any method is used. The parameter keys are a contract
 * with each dialog's view model, which receives them through IDialogAware.OnDialogOpened. Results
 * come back through the callback or, for the two selection dialogs, as a nullable return value.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Prism.Ioc;
using Prism.Services.Dialogs;
using Prism.Unity;
using ResourceLibrary.Utils;
using RubiconConfigurator.Helpers;
using RubiconConfigurator.UI.Models;
using RubiconConfigurator.UI.Models.Objects;
using SolsaRio;
using SolsaRio.AUSettings;
using SolsaRio.Configurations.Areas;
using SolsaRio.Configurations.RkLadoga;
using SolsaRio.Configurations.Scripts;
using SolsaRio.Configurations.Users;
using SolsaRio.Enums;
using SolsaRio.SNIDs;
using SolsaRioControls.Helpers;

namespace RubiconConfigurator.UI.Helpers
{
    /// <summary>
    /// Opens the application's dialogs through Prism's dialog service. Every dialog is modal: the
    /// callback runs before the Show call returns, so callers read its result right after the call.
    /// A dialog's name is the class name of its view, as RegisterDialog&lt;V,VM&gt;() registers it.
    /// </summary>
    internal static class DialogWindowService
    {
        #region Dialog names
        /// <summary>
        /// Each constant must equal the name its view is registered under; a mismatch shows up only
        /// at the call that opens that dialog.
        /// </summary>
        private const string ConfirmationDialog = "ConfirmationDialog";
        private const string UnsavedObjectsDialog = "UnsavedObjectsDialog";
        private const string AboutBox = "AboutBox";
        private const string SelectAreaID = "SelectAreaID";
        private const string SelectPPKType = "SelectPPKType";
        private const string CopySettingsDialog = "CopySettingsDialog";
        private const string AddTCOWindow = "AddTCOWindow";
        /// <summary>
        /// Shared by both ShowAddAreaDialog overloads; they differ only in the key, Areas or
        /// Scripts, under which they pass their list.
        /// </summary>
        private const string AddTCODialog = "AddTCODialog";
        private const string SMSCommandDialog = "SMSCommandDialog";
        private const string FindAUSerialsWindow = "FindAUSerialsWindow";
        private const string AUSettingsDialog = "AUSettingsDialog";
        private const string CreateInstruction = "CreateInstruction";
        private const string CardReaderDialog = "CardReaderDialog";
        private const string RkBinding = "RkBinding";
        private const string ChangeVersionDialog = "ChangeVersionDialog";
        #endregion

        /// <summary>
        /// Resolved anew on every call rather than cached; the cast throws if Application.Current
        /// is not a PrismApplication.
        /// </summary>
        private static IDialogService DialogService =>
            ((PrismApplication)System.Windows.Application.Current).Container.Resolve<IDialogService>();

        /// <summary>
        /// Single path for every public method; a null callback, as ShowAboutBox passes, is handed
        /// to Prism unchanged.
        /// </summary>
        private static void showDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback)
        {
            DialogService.ShowDialog(name, parameters, callback);
        }

        #region Notifications
        /// <summary>
        /// The keys DialogContent, DialogButtons and DialogIcon are shared with
        /// ShowUnsavedOjectsDialog, which puts a list of objects under DialogContent in place of
        /// the text.
        /// </summary>
        public static void ShowConfirmDialog(string content, Action<IDialogResult> callback, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            showDialog(ConfirmationDialog, new DialogParameters
            {
                { "DialogContent", content },
                { "DialogButtons", buttons },
                { "DialogIcon", icon }
            }, callback);
        }

        public static void ShowUnsavedOjectsDialog(IEnumerable<RubiconObjectBase> unsavedObjects, Action<IDialogResult> callback, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            showDialog(UnsavedObjectsDialog, new DialogParameters
            {
                { "DialogContent", unsavedObjects },
                { "DialogButtons", buttons },
                { "DialogIcon", icon }
            }, callback);
        }

        public static void ShowAboutBox()
        {
            // Empty parameters and no callback: the dialog is only shown and its result is
            // dropped.
            showDialog(AboutBox, new DialogParameters(), null);
        }
        #endregion

        #region Panels and areas
        /// <summary>
        /// Returns the chosen area number, or null when the dialog is cancelled.
        /// </summary>
        public static int? ShowAreaIdDialog(IEnumerable<int> areaIds)
        {
            // Stays null unless the callback sees OK; the closure sets it before showDialog
            // returns, and it is read right after.
            int? areaId = null;
            showDialog(SelectAreaID, new DialogParameters { { "AreaIDs", areaIds } }, res =>
            {
                // Any result other than OK, such as Cancel or closing the window, leaves the area
                // number null.
                if (res.Result == ButtonResult.OK)
                    areaId = res.Parameters.GetValue<int>("AreaID");
            });
            return areaId;
        }

        /// <summary>
        /// Returns the chosen panel type, or null when the dialog is cancelled.
        /// </summary>
        public static RubiconObjType? ShowSelectPPKTypeDialog()
        {
            // Same pattern as ShowAreaIdDialog, with ObjectType as the result key.
            RubiconObjType? objectType = null;
            showDialog(SelectPPKType, new DialogParameters(), res =>
            {
                if (res.Result == ButtonResult.OK)
                    objectType = res.Parameters.GetValue<RubiconObjType>("ObjectType");
            });
            return objectType;
        }

        /// <summary>
        /// The counter tells, per compare condition, how many objects of the panel the change
        /// touches.
        /// </summary>
        public static void ShowChangeVersionDialog(PPKType version, Func<CompareCondition, int> counter, Action<IDialogResult> callback)
        {
            // The counter is passed as a function, not a number, so the dialog can ask for a count
            // for whichever compare condition it needs.
            showDialog(ChangeVersionDialog, new DialogParameters
            {
                { "PPKVersion", version },
                { "Counter", counter }
            }, callback);
        }

        public static void ShowCopySettingsDialog(IEnumerable<PPKVM> ppks, RubiconVisualObjectBase source, Action<IDialogResult> callback)
        {
            // The panel list and the source object go under PPKs and SourceObjSettings; the caller
            // learns the outcome only through callback.
            showDialog(CopySettingsDialog, new DialogParameters
            {
                { "PPKs", ppks },
                { "SourceObjSettings", source }
            }, callback);
        }

        public static void ShowAddTcoWindow(Guid ppkId, Action<IDialogResult> callback, TCOSelectMode tcoSelectMode)
        {
            // The selection mode goes with the panel's Guid, so the one AddTCOWindow view serves
            // each mode.
            showDialog(AddTCOWindow, new DialogParameters
            {
                { "PPKGuid", ppkId },
                { "TcoSelectMode", tcoSelectMode }
            }, callback);
        }

        public static void ShowAddAreaDialog(IEnumerable<Area> areas, Action<IDialogResult> callback)
        {
            showDialog(AddTCODialog, new DialogParameters { { "Areas", areas } }, callback);
        }

        /// <summary>
        /// Overload chosen by the list's element type: Script here, Area above; both open
        /// AddTCODialog.
        /// </summary>
        public static void ShowAddAreaDialog(IEnumerable<Script> scripts, Action<IDialogResult> callback)
        {
            showDialog(AddTCODialog, new DialogParameters { { "Scripts", scripts } }, callback);
        }

        public static void ShowSMSCommandPropsDialog(IEnumerable<Area> areas, SmsCommandView smsCommand, Action<IDialogResult> callback)
        {
            // The areas go under the same Areas key that ShowAddAreaDialog uses, alongside the
            // command under SMSCommand.
            showDialog(SMSCommandDialog, new DialogParameters
            {
                { "Areas", areas },
                { "SMSCommand", smsCommand }
            }, callback);
        }
        #endregion

        #region Devices
        public static void ShowFindAUSerialsDialog(AUSearchingParams searchParams, Action<IDialogResult> callback)
        {
            showDialog(FindAUSerialsWindow, new DialogParameters { { "SearchAUsParams", searchParams } }, callback);
        }

        public static void ShowAddAUWireSettings(AW2DeviceConfig auSettings, AUType auType, Action<IDialogResult> callback)
        {
            // Settings and device type travel together under AUSettings and AUType.
            showDialog(AUSettingsDialog, new DialogParameters
            {
                { "AUSettings", auSettings },
                { "AUType", auType }
            }, callback);
        }

        /// <summary>
        /// A null instruction opens the dialog for a new instruction, so it is passed only when set.
        /// </summary>
        public static void ShowInstructionCreationDialog(Guid ppkId, Action<IDialogResult> callback, Instruction instruction)
        {
            // PPKGuid is always set; Instruction is added after the initializer so it can be left
            // out for a new instruction.
            var parameters = new DialogParameters { { "PPKGuid", ppkId } };
            if (instruction != null)
                parameters.Add("Instruction", instruction);
            showDialog(CreateInstruction, parameters, callback);
        }

        public static void ShowReaderDialog(IEnumerable<ComboBoxItem<SNID>> readers, IEnumerable<User> users, ReaderType readerInterface, SNID defaultReader, Action<IDialogResult> callback)
        {
            // All four keys are always set, whether or not defaultReader is among readers.
            showDialog(CardReaderDialog, new DialogParameters
            {
                { "Readers", readers },
                { "Users", users },
                { "ReaderInterface", readerInterface },
                { "DefaultReader", defaultReader }
            }, callback);
        }

        public static void ShowRkBindingDialog(RkDevice device, RkLadoga ladoga, IDeviceConnection connection, RkBindingCmdType bindingCmd, Action<IDialogResult> callback)
        {
            // Keys are added in a different order from the method's parameters; DialogParameters
            // is looked up by key, so the order does not matter.
            showDialog(RkBinding, new DialogParameters
            {
                { "RkDevice", device },
                { "BindingCmd", bindingCmd },
                { "RkLadoga", ladoga },
                { "Connection", connection }
            }, callback);
        }
        #endregion
    }
}
