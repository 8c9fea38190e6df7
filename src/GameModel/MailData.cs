/*
 * Keeps the player's mail as a dictionary from GUID to Mail_Info. UpdateData rebuilds it from a
 * server MailInfo list, and single mails are then read or removed by GUID. Each Mail_Info copies a
 * MailInfo's fields, turns its prize entries into ItemData objects, and reports whether its prizes
 * count as claimed and which page it belongs on.
 */
using System.Collections.Generic;
using protocol;
using GameData;

namespace GameModel
{
    /// <summary>
    /// 邮件数据类
    /// </summary>
    public class MailData : ModelData
    {
        public Dictionary<long, Mail_Info> m_dictMail = null;
        public MailData()
        {
            // Filled in the constructor so the methods below can use the dictionary without a null
            // check.
            m_dictMail = new Dictionary<long, Mail_Info>();
        }
        /// <summary>
        /// 更新邮件数据
        /// </summary>
        /// <param name="data">接收的数据</param>
        public void UpdateData(List<MailInfo> data)
        {
            // A null or empty list returns before Clear, so the mails already stored stay as they
            // were.
            if (data == null || data.Count == 0)
                return;
            m_dictMail.Clear();
            for (int i = 0; i < data.Count; i++)
            {
                // A null entry stops the whole rebuild: mails before it stay in the cleared
                // dictionary and later ones are not added.
                if (null == data[i])
                    return;
                InitDicMail(data[i]);
            }
        }
        /// <summary>
        /// 添加mail数据到字典
        /// </summary>
        /// <param name="mail"></param>
        public void InitDicMail(MailInfo mail)
        {
            Mail_Info temMail = new Mail_Info();
            long guid = (long)mail.guid;

            // On a duplicate GUID the first mail wins; later ones are dropped without updating the
            // stored entry.
            if (!m_dictMail.ContainsKey(guid))
            {
                temMail.UpdataMail(mail);
                m_dictMail.Add(guid, temMail);
            }
        }
        /// <summary>
        /// 通过key查找mail
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public Mail_Info GetMailByGuid(long guid)
        {
            // Returns null for an unknown GUID, so callers must check the result before use.
            if (m_dictMail.ContainsKey(guid))
            {
                return m_dictMail[guid];
            }
            return null;
        }
        /// <summary>
        /// 通过key删除mail
        /// </summary>
        /// <param name="guid"></param>
        public void DelMailByGuid(long guid)
        {
            // Removing an unknown GUID does nothing.
            if(m_dictMail.ContainsKey(guid))
            {
                m_dictMail.Remove(guid);
            }
        }
    }
    /// <summary>
    /// 邮件数据类
    /// </summary>
    public class Mail_Info : DataBase
    {
        public long Mail_Guid;  //邮件guid
        public int reciveTime = 0; //邮件发送时间
        public int m_nType = 0;  //邮件类型
        public int expire = 0; //截止时间
        public bool bReaded = false;  //邮件是否已读
        public bool bPrizeGeted = false;  //邮件奖励是否领取
        public string title;  //邮件标题
        public string content; //邮件正文

       /// <summary>
        /// 邮件奖励列表
       /// </summary>
        public List<ItemData> prizelist = null;   
        /// <summary>
        /// A mail with no prizes counts as claimed. A null prizelist, which UpdataMail sets when
        /// the message has no prize list, counts as no prizes.
        /// </summary>
        public bool IsPrizeGeted()
        {
            // Example: two prizes with bPrizeGeted false gives false; the same mail with
            // bPrizeGeted true gives true, and an empty list gives true whatever bPrizeGeted is.
            return prizelist == null || (prizelist.Count > 0 && bPrizeGeted == true) || prizelist.Count == 0;
        }

        public void UpdataMail(MailInfo mail)
        {
            Mail_Guid = mail.guid;
            reciveTime = mail.begin;
            m_nType = mail.mtype;
            expire = mail.expired;
            title = mail.title;
            content = mail.msg;
            bReaded = mail.already_read;
            bPrizeGeted = mail.already_get;
           
            if (mail.mail_prize == null)
            {
                prizelist = null;
            }
            else
            {
                // A new list replaces any earlier one, so calling UpdataMail again rebuilds the
                // prizes instead of appending to the old ones.
                prizelist = new List<ItemData>();
                List<PrizeShowItem> prizemeg = mail.mail_prize;
                for (int i = 0; i < prizemeg.Count; i++)
                {
                    // Each prize becomes a fresh ItemData holding only the item id and count from
                    // the message before UpdateItemData is called.
                    ItemData itemData = new ItemData();
                    itemData.m_nItemID = prizemeg[i].item_id;
                    itemData.count = prizemeg[i].count;
                    itemData.UpdateItemData(false);
                    prizelist.Add(itemData);
                }
            }
        
        }
        //邮件页码
        public int GetPage(){
            int Page;
            // Type 0 maps to page 1, and any other type is its own page number, so type 3 lands on
            // page 3.
            if (m_nType == 0)
                Page = 1;
            else
                Page = m_nType;
            return Page;
        }

    }
}
