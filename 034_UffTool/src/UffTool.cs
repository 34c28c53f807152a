using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Reflection;
using System.ComponentModel;
using System.CodeDom.Compiler;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace UffTool
{
    public class Globals
    {
        /// <summary>
        /// DEFAULT_CLIENT设备客户端信息为1
        /// </summary>
		public const int DEFAULT_CLIENT = 1;

		/// <summary>
		/// 扇区最多可写入值　随变化而变化
		/// </summary>
		public const int SectionMaxSizeInWords = 497;
        public const int SectionMaxSizeInShort = 994;//UffTool 定义
		public const int SectionMaxSizeInBytes = 1988;

		/// <summary>
		/// UFF扇区应用部分代码长度
		/// </summary>
		public const int UffSecApplCodeHeadSize = 3;// Word, for long should be 2 longs

        public static string VersionInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var builder = new StringBuilder();
                builder.Append(Assembly.GetExecutingAssembly().GetName().Name);
                builder.Append("");
                builder.Append(Assembly.GetExecutingAssembly().GetName().Version.ToString());
                return builder.ToString();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetBits(byte b, int offset, int count)
        {
            return (b >> offset) & ((1 << count) - 1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetBits(ushort u16, int offset, int count)
        {
            return (u16 >> offset) & ((1 << count) - 1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetBits(short i16, int offset, int count)
        {
            return (i16 >> offset) & ((1 << count) - 1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Globals()
        {
        }
    }

    public class ListRemoveElement
    {
        private UffTool.UffSections.eOperation operation;

        private bool checkValueFmt;

        private byte paramIndex;

        private byte groupIndex;

        private byte source;

        private UffSections.eDataType dataType;

        private uint valueFmtInfo;

        private List<uint> elements;

        public UffSections.eOperation Operation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return operation;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                operation = value;
            }
        }

        public bool CheckValueFmt
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return checkValueFmt;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                checkValueFmt = value;
            }
        }

        public byte ParamIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return paramIndex;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                paramIndex = value;
            }
        }

        public byte GroupIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return groupIndex;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                groupIndex = value;
            }
        }

        public byte Source
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return source;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                source = value;
            }
        }

        public UffSections.eDataType DataType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return dataType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                dataType = value;
            }
        }

        public uint ValueFmtInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return valueFmtInfo;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                valueFmtInfo = value;
            }
        }

        public List<uint> Elements
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return elements;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                elements = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ListRemoveElement()
        {
            this.Elements = new List<uint>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ListRemoveElement(UffSections.eOperation operation, bool checkValueFmt, ushort parIdx, byte source, UffSections.eDataType dataType, uint valueFmtInfo, List<uint> elements)
        {
            Operation = operation;
            CheckValueFmt = checkValueFmt;
            ParamIndex = (byte)parIdx;
            GroupIndex = (byte)(parIdx >> 8);
            Source = source;
            DataType = dataType;
            ValueFmtInfo = valueFmtInfo;
            Elements = new List<uint>();
            Elements = elements;
        }
    }
}
namespace UffTool.Properties
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    ResourceManager resourceManager = new ResourceManager("UffTool.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = resourceManager;
                }
                return resourceMan;
            }
        }

        internal static string SizeAllocMacroDefList => ResourceManager.GetString("SizeAllocMacroDefList", resourceCulture);

        internal static string ParListSize => ResourceManager.GetString("ParListSize", resourceCulture);

        internal static string TotalListElements => ResourceManager.GetString("TotalListElements", resourceCulture);

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return resourceCulture;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                resourceCulture = value;
            }
        }
    }
}
