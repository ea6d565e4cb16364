/*
 * Represents one device on an address wire as a bindable item. Address, selection, doubler flag,
 * status and type raise change notifications, while IsHidden, SerialNumber and Description do not.
 * The type decides whether the device exposes settings and which AW2DeviceConfig backs CFG.
 */
namespace SolsaRio.Configurations.AddressWires {
    using System;
    using AUSettings;
    using Enums;

    public class SNElement : ObservableObject {
        private AUType _type;
        private AUSTATE _status;
        private Boolean _isDoubler;
        private Byte _address;
        private Boolean _isSelected;

        public Byte Address {
            get => _address;
            set {
                _address = value;
                OnPropertyChanged("Address");
            }
        }

        public Boolean IsSelected {
            get => _isSelected;
            set {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Devices of type ADPI, AMK or OSZ report no settings; every other type does.
        /// </summary>
        public Boolean HasSettings => Type 
                                    != AUType.ADPI 
                                    && Type != AUType.AMK 
                                    && Type != AUType.OSZ;

        public AW2DeviceConfig DeviceCFG { get; private set; }

        public object CFG => DeviceCFG.AUDeviceConfig;

        public Boolean IsHidden { get; set; }

        public Boolean IsDoubler {
            get => _isDoubler;
            set {
                _isDoubler = value; 
                OnPropertyChanged("IsDoubler");
            } 
        }
        public AUSTATE Status {
            get => _status;
            set {
                _status = value;
                OnPropertyChanged("Status");
            }
        }
        public AUType Type {
            get => _type;
            set {
                _type = value;
                // Each type change replaces DeviceCFG with a new configuration built from the
                // current SerialNumber, which discards earlier edits. HasSettings and CFG are
                // announced again because both derive from the type.
                DeviceCFG = new AW2DeviceConfig(_type, SerialNumber);
                OnPropertyChanged("HasSettings");
                OnPropertyChanged("Type");
                OnPropertyChanged("CFG");
            }
        }

        public UInt32 SerialNumber { get; set; }

        public String Description { get; set; }

        public SNElement(AUType auType) {
            Type = auType;
            
        }

        /// <summary>
        /// Sets the backing field instead of Type, so the configuration is parsed from the stored
        /// bytes rather than created from type and serial number, and no change notifications fire.
        /// </summary>
        public SNElement(AUType auType, Byte[] data) {
            _type = auType;
            DeviceCFG = new AW2DeviceConfig(Type, data);
        }
    }
}
