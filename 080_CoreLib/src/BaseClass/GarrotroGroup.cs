/*
 * Describes one parameter group addressed by channel, node and list index, and loads its data
 * items from an IGarrotroServer on first request. The constructor stores only the addressing
 * values, the server and the logger. Items calls GetParameterItems once, caches the list and
 * returns that same list on later reads. ToString supplies the text for the debug log line written
 * just before the load.
 */
namespace Core.Lib.BaseClass
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using Core.Lib.Interface;

    public class GarrotroGroup
    {
        private readonly int channel;

        private readonly int node;

        /// <summary>
        /// Position passed to GetParameterItems. It comes from the constructor's actualIndex
        /// argument, not from groupNumber.
        /// </summary>
        private readonly int listIndex;

        private ICustomLogger logger;

        /// <summary>
        /// Null until Items is first read, then holds the list the server returned.
        /// </summary>
        private IList<IDataItem> items;

        private IGarrotroServer garrotroServer;

        private readonly int groupNumber;

        private readonly string name;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GarrotroGroup(IGarrotroServer garrotroServer, ICustomLogger logger, int channel, int node, string name, int groupNumber, int actualIndex)
        {
            this.logger = logger;
            this.channel = channel;
            this.node = node;
            this.listIndex = actualIndex;
            this.groupNumber = groupNumber;
            this.garrotroServer = garrotroServer;
            this.name = name;
        }

        public int GroupNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.groupNumber;
            }
        }

        public IList<IDataItem> Items
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The load repeats only while the field is null, so if GetParameterItems returns
                // null the next read asks the server again.
                if (this.items == null)
                {
                    this.logger.Debug($"Adding parameters from group {this}");
                    this.items = this.garrotroServer.GetParameterItems(this.channel,this.node, this.listIndex);
                }

                return this.items;
            }
        }

        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.name;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return $"Name: {this.Name} Channel: {this.channel} Node: {this.node} Group: {this.GroupNumber} Index: {this.listIndex}";
        }
    }
}
