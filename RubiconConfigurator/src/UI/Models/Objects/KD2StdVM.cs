using System;
using System.Windows.Forms;
using Prism.Services.Dialogs;
using ResourceLibrary.Properties;
using RubiconConfigurator.UI.Helpers;

namespace RubiconConfigurator.UI.Models.Objects
{
    /// <summary>
    /// Класс блока KD2STD для дерева устройств
    /// </summary>
    sealed class KD2StdVM : RubiconVisualObjectBase
    {
        /// <summary>
        /// A new block starts with the disconnected image until it gets another one.
        /// </summary>
        const string _disconnectedImg = @"PpkDisconnected.png";
        public override bool CanDelete => true;
        public override Guid PPKId { get; }
        public override AdditionalParamsManager AdditionalParamsManager { get; }

        public KD2StdVM() : base()
        {
            Name = @"КД2";
            Img = _disconnectedImg;
        }

        /// <summary>
        /// The block lives only in the tree (nothing is saved for it), so deleting removes the node.
        /// </summary>
        public override void Delete()
        {
            var allow = false;
            DialogWindowService.ShowConfirmDialog(string.Format(Notifications.DeleteLocalPattern, Name),
                res => allow = res.Result == ButtonResult.Yes, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            if (allow)
                TreeHelper.RubiconObjects.Remove(this);
        }

        // The block has no panel connection, so there is no configuration to read or remove.
        public override void ReadConfiguration()
        {
        }

        protected override void RemoveConfiguration()
        {
        }
    }
}
