/*
 * Registers the parent entity on the city ground pick grid under one or two rectangular areas
 * while it is attached to the world, and keeps lists of entity uids counted as inside each area.
 * Init reads the area sizes and subscribes to messages 34 and 35. AttachToWorld and
 * DetachFromWorld add and remove the areas. Each Update rescans both lists and reports entities
 * whose current grid cell has lost the matching drop flag.
 */
using System.Collections.Generic;
using GameData;
using UnityEngine;

namespace JalreRia
{
	public class CityEntityPickCheck : CityEntityComponent
	{
		public override void Init(object obj)
		{
			base.Init(obj);
			// Each entry is parsed with int.Parse, so a non-integer value throws. The second area
			// is read only when exactly four entries are given, and a non-array argument keeps the
			// 2 by 2 default.
			if (obj is object[])
			{
				object[] array = obj as object[];
				this.entityAreaX = int.Parse(array[0].ToString());
				this.entityAreaY = int.Parse(array[1].ToString());
				if (array.Length == 4)
				{
					this.entitySecondAreaX = int.Parse(array[2].ToString());
					this.entitySecondAreaY = int.Parse(array[3].ToString());
				}
			}
			// The base handlers are empty, and this class never adds to the uid lists, so entries
			// come only from derived classes.
			base.RegisterMsg<CityEntity>(34, new MsgCallback<CityEntity>(this.OnSomeoneInMe));
			base.RegisterMsg<CityEntity>(35, new MsgCallback<CityEntity>(this.OnSomeoneInMe_Two));
		}

		public override void Update()
		{
			this.CheckRemoveEntityInMe();
			this.CheckRemoveEntityInMe_Two();
		}

		public override void Destroy()
		{
		}

		public override void AttachToWorld()
		{
			base.AttachToWorld();
			Matrix2x2 matrix2x = new Matrix2x2();
			WorldManager.Instance().m_CityGame.GroundPickManager.AddGroundEntity(this.Parent, this.entityAreaX, this.entityAreaY, matrix2x, LSVector.Zero, false);
			// The second area is registered only when both of its sizes are non-zero, and it is
			// marked with the final true argument.
			if (this.entitySecondAreaX != 0 && this.entitySecondAreaY != 0)
			{
				WorldManager.Instance().m_CityGame.GroundPickManager.AddGroundEntity(this.Parent, this.entitySecondAreaX, this.entitySecondAreaY, null, LSVector.Zero, true);
			}
		}

		public override void DetachFromWorld()
		{
			base.DetachFromWorld();
			WorldManager.Instance().m_CityGame.GroundPickManager.RemoveGroundEntity(this.Parent, this.entityAreaX, this.entityAreaY, default(LSVector), false);
			if (this.entitySecondAreaX != 0 && this.entitySecondAreaY != 0)
			{
				WorldManager.Instance().m_CityGame.GroundPickManager.RemoveGroundEntity(this.Parent, this.entitySecondAreaX, this.entitySecondAreaY, default(LSVector), true);
			}
			// Forgets every tracked uid, so a later attach starts with empty lists.
			this.cityEntityUid.Clear();
			this.cityEntityUidTwo.Clear();
		}

		public virtual void OnSomeoneInMe(CityEntity e)
		{
		}

		public virtual void OnSomeoneInMe_Two(CityEntity e)
		{
		}

		public void CheckRemoveEntityInMe()
		{
			if (this.cityEntityUid.Count == 0)
			{
				return;
			}
			// Walks backwards so that RemoveAt does not shift entries still to be visited. An
			// entity leaves when its cell has pick info whose bDropedItem is false; a cell with no
			// info keeps it. A uid with no live entity is dropped without OnEntityLeave, and the
			// scan stops there until the next Update.
			for (int i = this.cityEntityUid.Count - 1; i >= 0; i--)
			{
				int x;
				int y;
				CityEntity cityEntityByUid = WorldManager.Instance().m_CityGame.city.entityManager.GetCityEntityByUid(this.cityEntityUid[i]);
				if (cityEntityByUid == null)
				{
					this.cityEntityUid.RemoveAt(i);
					return;
				}
				WorldManager.Instance().m_CityGame.GroundPickManager.PointToIndex(cityEntityByUid.Transform.Pos, out x, out y);
				CityGroundPickInfo pointInfo = WorldManager.Instance().m_CityGame.GroundPickManager.GetPointInfo(x, y);
				if (pointInfo != null && !pointInfo.bDropedItem)
				{
					this.OnEntityLeave(cityEntityByUid);
					this.cityEntityUid.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Same scan as CheckRemoveEntityInMe, applied to the second area's list, tested against
		/// bSecondDropedItem and reported through OnEntityLeave_Two.
		/// </summary>
		public void CheckRemoveEntityInMe_Two()
		{
			if (this.cityEntityUidTwo.Count == 0)
			{
				return;
			}
			for (int i = this.cityEntityUidTwo.Count - 1; i >= 0; i--)
			{
				int x;
				int y;
				CityEntity cityEntityByUid = WorldManager.Instance().m_CityGame.city.entityManager.GetCityEntityByUid(this.cityEntityUidTwo[i]);
				if (cityEntityByUid == null)
				{
					this.cityEntityUidTwo.RemoveAt(i);
					return;
				}
				WorldManager.Instance().m_CityGame.GroundPickManager.PointToIndex(cityEntityByUid.Transform.Pos, out x, out y);
				CityGroundPickInfo pointInfo = WorldManager.Instance().m_CityGame.GroundPickManager.GetPointInfo(x, y);
				if (pointInfo != null && !pointInfo.bSecondDropedItem)
				{
					this.OnEntityLeave_Two(cityEntityByUid);
					this.cityEntityUidTwo.RemoveAt(i);
				}
			}
		}

		public virtual void OnEntityLeave(CityEntity entity)
		{
		}

		public virtual void OnEntityLeave_Two(CityEntity entity)
		{
		}

		private int entityAreaX = 2;

		private int entityAreaY = 2;

		private int entitySecondAreaX = 0;

		private int entitySecondAreaY = 0;

		protected List<int> cityEntityUid = new List<int>();

		protected List<int> cityEntityUidTwo = new List<int>();
	}
}
