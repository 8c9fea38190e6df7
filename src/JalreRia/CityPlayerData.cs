/*
 * Plain data holders for city scene players: CityPlayerData carries identity, appearance, spawn
 * position, spawn direction and optional show info, while CityEntityShowData holds display fields
 * and Default builds one with only the template ID set.
 */
using UnityEngine;
using GameData;
using GFGGame;
using UDGame;

namespace JalreRia
{
    public class CityPlayerData
    {
        public uint uid;
        public long playerId;
        public string nickName;
        public int fashionId;
        public int templateId;
        public LSVector bornPos;
        public LSVector bornDir;
        public protocol.MasterShowInfo showInfo = null;
    }

    public class CityEntityShowData
    {
        public long playerId;
        public string nickName;
        public int fashionId;
        public int templateId;

        public static CityEntityShowData Default(int tempId)
        {
            CityEntityShowData data = new CityEntityShowData();
            data.templateId = tempId;
            return data;
        }
    }
}
