/*
 * Keeps a list of MasterAttrChangeNotify pipes and forwards each dispatched message id, with or
 * without an argument, to every registered pipe in list order. GetMsgNotify creates and registers
 * a new pipe, and callers hand it back to RemoveNotify to stop it receiving further messages.
 */
using System.Collections.Generic;

namespace GameModel {
	public class MasterAttrChangeNotifyList {
		List<MasterAttrChangeNotify>  m_NotifyList = new List<MasterAttrChangeNotify>();
		public void DispatchMsgUp(int msgId) {
			for ( int i = 0; i < m_NotifyList.Count; ++i ) {
				m_NotifyList[i].DispatchMsgUp(msgId);
			}
		}
		public void DispatchMsgUp<T>(int msgId, T arg) {
			for ( int i = 0; i < m_NotifyList.Count; ++i ) {
				m_NotifyList[i].DispatchMsgUp(msgId, arg);
			}
		}
		public MasterAttrChangeNotify GetMsgNotify() {
			MasterAttrChangeNotify  notify = new MasterAttrChangeNotify();

			m_NotifyList.Add(notify);

			return  notify;
		}
		public void RemoveNotify(MasterAttrChangeNotify notify) {
			m_NotifyList.Remove(notify);
		}
	}

	//角色属性改变通知
	/// <summary>
	/// Master属性信息
	/// </summary>
	public class MasterAttrChangeNotify : IMsgPipe {
		public void DispatchMsgUp(int MsgId) {
			// Sends the message up with MDD_None as the direction.
			DispatchMsg_Up(MsgId, MsgDispatchDir.MDD_None);
		}
		public void DispatchMsgUp<T>(int MsgId, T arg) {
			DispatchMsg_Up(MsgId, arg, MsgDispatchDir.MDD_None);
		}

	}

}
