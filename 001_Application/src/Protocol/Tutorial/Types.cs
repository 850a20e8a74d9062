/*
 * Tutorial script data: a Tutorial holds Chapters, each a section name with an array of Messages.
 * A Message holds its text lines, a focus rectangle, a button flag and a PyoPosition. The shorter
 * constructors set the custom id to null and the position to Right. Const gathers the section
 * strings and a marker character.
 */
using LitJson;

namespace EldeVio.Client
{
	public struct Tutorial
	{
		public string				id;
		public Chapter[]			cArray;

		public Tutorial(string id, Chapter[] cArray)
		{
			this.id = id;
			this.cArray = cArray;
		}
		
		public struct Message
		{
			public string		mId;
			public string[]		msg;
			public AnchorRect	fRect;
			public bool			btn;
			public PyoPosition	pyo;

			/// <summary>
			/// Both shorter overloads chain to the full constructor, so every field is assigned
			/// through that one place.
			/// </summary>
			public Message(string[] messageArray, AnchorRect focusRect, bool isButton):this(messageArray, focusRect, isButton, null, PyoPosition.Right)
			{}

			public Message(string[] messageArray, AnchorRect focusRect, bool isButton, string customId):this(messageArray, focusRect, isButton, customId, PyoPosition.Right)
			{}

			public Message(string[] messageArray, AnchorRect focusRect, bool isButton, string customId, PyoPosition pyoPosition)
			{
				this.msg = messageArray;
				this.fRect = focusRect;
				this.btn = isButton;
				this.pyo = pyoPosition;
				this.mId = customId;
			}
		}
		
		public struct Chapter
		{
			public string	section;
			
			public Message[]msgArr;

			public Chapter(string section, Message[] msgArr)
			{
				this.section = section;
				this.msgArr = msgArr;
			}
		}

		public struct Const
		{
			public const char	nameChar = '#';

			public struct CustomIDBattle
			{
				public bool dummy;
			}

			public struct CustomIDHotel
			{
				public bool dummy;
			}

			public struct Section
			{
				/// <summary>
				/// These are the strings to compare with Chapter.section; the battle sections are
				/// stored as "btlFirst" and "btlSecond".
				/// </summary>
				public const string instant		= "instant";
				public const string hotel		= "hotel";
				public const string battleFirst	= "btlFirst";
				public const string battleSecond= "btlSecond";
				public bool	dummy;
			}
		}

		public enum PyoPosition
		{
			/// <summary>
			/// None is 0, so a default Message has pyo None, even though every constructor falls
			/// back to Right.
			/// </summary>
			None = 0,
			Right,
			RightDown,
			Left,
			LeftDown,
		}
	}
}
