/*
 * Exposes one bit of a byte array as a bindable bool, along with a display name and the bit's
 * position.
 */
using Prism.Mvvm;
using SolsaRio.Utils;

namespace RubiconConfigurator.Helpers
{
    public class UsecaseView : BindableBase
    {
        private bool _value;
        private int _index;
        private int _byteNumber;
        private string _name;

        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        public int ByteNumber
        {
            get { return _byteNumber; }
            set { SetProperty(ref _byteNumber, value); }
        }

        public bool Value
        {
            get { return _value; }
            set { SetProperty(ref _value, value); }
        }

        public int Index
        {
            get { return _index; }
            set { SetProperty(ref _index, value); }
        }

        /// <summary>
        /// The initial Value is read from bit index of data[source]. A source outside the array
        /// throws IndexOutOfRangeException. The array is not kept, so later changes to it do not
        /// reach Value.
        /// </summary>
        public UsecaseView(byte[] data, int source, int index, string name)
        {
            Value = Utils.GetBit(data[source], index);
            ByteNumber = source;
            Index = index;
            Name = name;
        }

        /// <summary>
        /// The bit is written back through the current ByteNumber and Index, so changing either one
        /// redirects the write. Other bits of that byte are passed through Utils.SetBit with the
        /// byte.
        /// </summary>
        public void SetValue(byte[] data)
        {
            data[ByteNumber] = Utils.SetBit(data[ByteNumber], Index, Value);
        }
    }
}
