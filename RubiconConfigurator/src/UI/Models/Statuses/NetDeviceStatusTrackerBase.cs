/*
 * Status tracker for RS-485 devices that maps the current Status and ErrorCode to an image path, a
 * tooltip and an info suffix. The image reads only TroubleState, the hint reads ErrorStatus and
 * TroubleState, and the info reads ErrorCode.
 */
using RubiconConfigurator.UI.Models.Objects;
using RubiconConfigurator.UI.Models.Objects.SU;
using RubiconConfigurator.UI.Statuses;
using SolsaRio.Data;
using SolsaRio.Enums;
using SolsaRio.Extensions;
using System;

namespace RubiconConfigurator.UI.Models.Statuses
{
    class NetDeviceStatusTrackerBase:StatusTrackerBase<RvoSU>
    {
        public NetDeviceStatusTrackerBase(RvoSU visualObject) : base(visualObject)
        {
        }

        protected override string GetImage()
        {
            // NO_RESPONSE gets the disconnected image; any other trouble value gets the fault
            // image.
            if (Status.TroubleState != TroubleState.NO_TROUBLE)
            {
                if (Status.TroubleState == TroubleState.NO_RESPONSE)
                    return "..\\Images\\Rs485DeviceDisconnected.png";

                return "..\\Images\\Rs485DeviceFault.png";
            }

            return "..\\Images\\Rs485DeviceNorm.png";
        }

        protected override string GetHint()
        {
            string hint = "";
            if (Status.ErrorStatus)
                return "Ошибка конфигурации (попробуйте записать сетевое устройство)";

            if (Status.TroubleState != TroubleState.NO_TROUBLE)
            {
                if (hint != "")
                    hint += ", ";
                // Trouble values other than these three add nothing, so the method then falls
                // through to the normal text.
                if (Status.TroubleState == TroubleState.WARNING)
                    hint += "Предупреждение";
                else if (Status.TroubleState == TroubleState.FAULT)
                    hint += "Неисправность";
                else if (Status.TroubleState == TroubleState.NO_RESPONSE)
                    hint += "Нет связи";
            }

            if (!String.IsNullOrEmpty(hint))
                return hint;

            return @"Норма";
        }

        protected override string GetInfo()
        {
            // Yields a space and the error text in parentheses, ready to append to status info; no
            // error gives an empty string.
            if (ErrorCode != ERRORCODE.NONE)
                return " (" + ErrorCode.GetString() + ")";
            return "";
        }
    }
}
