
/*
 * Pairs a message text with its message type. A new item starts with an empty message and the
 * Generic type, so neither is null.
 */
namespace SafetySetting2.Models
{
	public class SanityErrorItem
	{
		private string mMessage;

		private SanityChecMessageType mMessageType;

		public string Message
		{
			get
			{
				return mMessage;
			}
			set
			{
				mMessage = value;
			}
		}

		public SanityChecMessageType MessageType
		{
			get
			{
				return mMessageType;
			}
			set
			{
				mMessageType = value;
			}
		}

		public SanityErrorItem()
		{
			Message = string.Empty;
			MessageType = SanityChecMessageType.Generic;
		}
	}
}
