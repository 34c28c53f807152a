using System;
using System.Linq;
using Core.Events;
using Core.Lib.Interface;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Modules.OpcServer
{
	/// <summary>
	/// 活动的OpcDriver
	/// </summary>
	public class ActiveDrive
	{
		/// <summary>
		/// 当活动的Drive对象更改时发送通知,订阅此事件以响应活动驱动器的更改
		/// </summary>
        public virtual event Action<IOpcDrive> Changed;

		/// <summary>
		/// 获取当前活动的Driver
		/// </summary>
        public virtual IOpcDrive OpcDrive { get; private set; }

		/// <summary>
		///  初始化ActiveDrive类的新实例
		/// </summary>
		public ActiveDrive()
		{
			// The no-op handler keeps Changed non-null, so raising it never throws even when
			// nobody has subscribed.
			Changed += (c) => { };
		}

		private readonly IServer opc;

		/// <summary>
		///  初始化ActiveDrive类的新实例
		/// </summary>
		public ActiveDrive(IEventAggregator ea, IServer opc)
		{
			Changed += (c) => { };
			this.opc = opc;
			// Prism keeps the subscription as a weak reference by default.
			ea.GetEvent<ActiveDriveChanged>().Subscribe(SetActiveOpc);
		}

        private void SetActiveOpc(string name)
        {
            // An unknown name gives null, and subscribers are still notified with null.
            OpcDrive = opc.GetDrives().FirstOrDefault(d => d.Name == name);
            Changed(OpcDrive);
        }
	}
}
