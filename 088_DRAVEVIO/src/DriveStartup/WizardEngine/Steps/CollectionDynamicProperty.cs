using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    /// <summary>
    /// BinaryFormatter cloning requires this attribute on the type being copied.
    /// </summary>
    [Serializable]
    public class CollectionDynamicProperty<T> : DynamicProperty<T>, ICloneable where T : IList
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ResetValue()
        {
            // Empties the list in place rather than replacing it, so holders of the same list see
            // it cleared; does nothing if Value is null.
            if (Value != null)
            {
                Value.Clear();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the value has been set.
        /// </summary>
        /// <returns>true if setting has been done; otherwise, false.</returns>
        public override bool HasValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // An empty list counts as unset, the same as null.
                return Value != null && Value.Count > 0;
            }
        }

        public override T Value
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return base.Value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual object Clone()
        {
            // Deep copy through serialization, so the clone shares no list or element objects with
            // this instance; every element must be serializable.
            return CloneObject(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static TSource CloneObject<TSource>(TSource source)
        {
            // Checks the static type only; a serializable type can still fail at Serialize if a
            // contained object is not.
            if (!typeof(TSource).IsSerializable)
            {
                throw new ArgumentException(Resources.ExceptionCloneNotSerializable,
                    Resources.ExceptionCloneSourceName);
            }
            if (ReferenceEquals(source, null)) { return default(TSource); }

            IFormatter formatter = new BinaryFormatter();
            Stream stream = new MemoryStream();
            using (stream)
            {
                formatter.Serialize(stream, source);
                // Rewind so deserialization reads from the first byte written.
                stream.Seek(0, SeekOrigin.Begin);
                return (TSource) formatter.Deserialize(stream);
            }
        }
    }
}
