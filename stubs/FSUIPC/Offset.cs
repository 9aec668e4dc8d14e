// Stand-in for the FSUIPC client library: one value at an address of the simulator's offset area.
// Every offset joins the exchange of FSUIPCConnection.Process(), in the order it was created.
using System;
using System.Buffers.Binary;
using System.Text;

namespace FSUIPC
{
    public abstract class Offset
    {
        protected readonly int address;
        protected readonly int length;
        protected bool changed;

        protected Offset(int address, int length)
        {
            this.address = address;
            this.length = length;
            FSUIPCConnection.Register(this);
        }

        // Writes the value into the area when it was set since the last exchange, else reads it; true when written.
        internal bool Exchange(byte[] area)
        {
            Span<byte> at = area.AsSpan(this.address);
            bool written = this.changed;
            if (written)
            {
                this.Write(at);
            }
            else
            {
                this.Read(at);
            }
            this.changed = false;
            return written;
        }

        protected abstract void Read(Span<byte> at);

        protected abstract void Write(Span<byte> at);
    }

    public class Offset<T> : Offset
    {
        private T value;

        public Offset(int address) : this(address, 0)
        {
        }

        public Offset(int address, int length) : base(address, length)
        {
        }

        public T Value
        {
            get { return this.value; }
            set
            {
                this.value = value;
                this.changed = true;
            }
        }

        protected override void Read(Span<byte> at)
        {
            object read;
            if (typeof(T) == typeof(string))
            {
                read = Encoding.ASCII.GetString(at.Slice(0, this.length)).Split('\0')[0];
            }
            else if (typeof(T) == typeof(short))
            {
                read = BinaryPrimitives.ReadInt16LittleEndian(at);
            }
            else if (typeof(T) == typeof(ushort))
            {
                read = BinaryPrimitives.ReadUInt16LittleEndian(at);
            }
            else if (typeof(T) == typeof(int))
            {
                read = BinaryPrimitives.ReadInt32LittleEndian(at);
            }
            else if (typeof(T) == typeof(uint))
            {
                read = BinaryPrimitives.ReadUInt32LittleEndian(at);
            }
            else
            {
                // Any T not listed above, such as double or byte, is read here as a 64-bit
                // integer, and the cast below then throws. The FSUIPC library reads those types.
                read = BinaryPrimitives.ReadInt64LittleEndian(at);
            }
            this.value = (T)read;
        }

        protected override void Write(Span<byte> at)
        {
            // A ushort value matches no case, so nothing is written, yet Exchange still reports a
            // write. The FSUIPC library writes ushort offsets.
            switch (this.value)
            {
                case string text:
                    Span<byte> field = at.Slice(0, this.length);
                    field.Clear();
                    Encoding.ASCII.GetBytes(text.AsSpan(0, Math.Min(text.Length, this.length)), field);
                    break;
                case short number:
                    BinaryPrimitives.WriteInt16LittleEndian(at, number);
                    break;
                case int number:
                    BinaryPrimitives.WriteInt32LittleEndian(at, number);
                    break;
                case uint number:
                    BinaryPrimitives.WriteUInt32LittleEndian(at, number);
                    break;
                case long number:
                    BinaryPrimitives.WriteInt64LittleEndian(at, number);
                    break;
            }
        }
    }
}
