/*
 * Defines the command objects passed to state machines. They are a state-switch command carrying a
 * target id, plus animation, collision, input and combat commands built on an empty StateCommand
 * base. Input commands carry a touch or release state. The move and skill variants add binary
 * serialization on top of the base OnSerialize and OnDeSerialize, in matching order, with static
 * helpers for writing and reading. Several types carry no data beyond their class.
 */
using JalreRia;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// Empty shared base; command kinds are told apart by their runtime class.
    /// </summary>
    public class StateCommand : ICommand
    {
        public StateCommand()
        {
        }

    }

	//切换状态
    public class Command_SwitchState : ICommand
    {
        /// <summary>
        /// Derives from ICommand directly rather than StateCommand, and sets MethodName to an empty
        /// string.
        /// </summary>
        public int StateID { get; set; }

		public Command_SwitchState(int stateid)
            : base()
        {
            this.MethodName = "";
            this.StateID = stateid;
        }
    }

	//动画
    public class Command_Animation : StateCommand
    {
        public string AnimName { get; set; }
        public ANIM_EVENT AnimEvent { get; set; }

        /// <summary>
        /// Both values are stored as given, with no checks.
        /// </summary>
        public Command_Animation(string animName, ANIM_EVENT animEvent)
            : base()
        {
            this.AnimName = animName;
            this.AnimEvent = animEvent;

        }

        /// <summary>
        /// Values are fixed explicitly from 0 to 3.
        /// </summary>
        public enum ANIM_EVENT
        {
            TK_ANIMEND = 0,

            TK_WAITNEXTACTION = 1,

            TK_DODAMGE = 2,

            TK_THROW = 3
        }
    }
    
	//碰撞
    public class Command_Collision : StateCommand
    {
       public bool OnGround { get; set; }
       public Collision CollData { get; set; }

        /// <summary>
        /// Stores the grounded flag and the Unity Collision as passed; a null collision is kept.
        /// </summary>
        public Command_Collision(bool bOnGround, Collision collision )
            : base()
        {
            this.OnGround = bOnGround;
            this.CollData = collision;
        }
    }

	//输入
    public class InputCommand : StateCommand
    {  
		
		public enum INPUT
        {
            MOVE = 0,
            ATTACK = 1,
            SKILL1 = 2,
            SKILL2 = 3,
			SKILL3 = 4,
        }

        public enum STATE
        {
            TOUCH = 0,
            RELEASE = 1,
        }

        public STATE InputState { get; set; }

        /// <summary>
        /// The default input state is TOUCH.
        /// </summary>
        public InputCommand()
            : base()
        {
            this.InputState = STATE.TOUCH;
        }

        public InputCommand(STATE state )
            : base()
        {
            this.InputState = state;
        }
    }

    /// <summary>
    /// 移动控制输入
    /// </summary>
    public class InputCommand_Move : InputCommand
    {
        public Vector3 Direction { get; set; }

        public InputCommand_Move()
            : base()
        {
        }

        /// <summary>
        /// The state is left at TOUCH by the base constructor.
        /// </summary>
        public InputCommand_Move(Vector3 direction )
            : base()
        {
            this.Direction = direction;
        }

        /// <summary>
        /// The base sets TOUCH first and the given state then overwrites it.
        /// </summary>
        public InputCommand_Move(STATE state, Vector3 direction)
            : base()
        {
            this.InputState = state;
            this.Direction = direction;
        }

        /// <summary>
        /// Only the horizontal x and z components count, compared exactly. (0,1,0) returns false,
        /// while (0.0001,0,0) returns true.
        /// </summary>
        public bool CanMove()
        {
            if (Direction.x == 0.0f && Direction.z == 0.0f )
                return false;

            return true;
        }
		/// <summary>
		/// Direction is written after the base fields as x, y, z, and read back in the same order.
		/// </summary>
		override protected void OnSerialize(System.IO.BinaryWriter writer)
        {
			base.OnSerialize(writer);
			writer.Write(this.Direction.x);
			writer.Write(this.Direction.y);
			writer.Write(this.Direction.z);
        }
        override protected void OnDeSerialize(System.IO.BinaryReader reader)
        {
			base.OnDeSerialize(reader);
			// C# evaluates arguments left to right, so the three ReadSingle calls fill x, y and z
			// in the order written.
			this.Direction = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        }
        /// <summary>
        /// No type tag is written, so the reader must already know the next record is a move
        /// command.
        /// </summary>
        public static void Serialize(InputCommand_Move obj, System.IO.BinaryWriter bw)
        {
            obj.OnSerialize(bw);
        }

        /// <summary>
        /// Starts from a default instance and overwrites the base fields and Direction from the
        /// stream.
        /// </summary>
        public static InputCommand_Move DeSerialize(System.IO.BinaryReader reader)
        {
            InputCommand_Move obj = new InputCommand_Move();
            obj.OnDeSerialize(reader);

            return obj;
        }
    }

    /// <summary>
    /// 技能控制输入
    /// </summary>
    public class InputCommand_Skill : InputCommand
    {   
		
		public enum SKILLTYPE
		{
			JUMP = 0,
			ATTACK = 1,
			SKILL1 = 2,
			SKILL2 = 3,
			SKILL3 = 4,			
			DEFEND = 5,
			CATCH = 6,
		}
		
		public SKILLTYPE SkillType { get; set; }
        public Vector3 Direction { get; set; }

        public InputCommand_Skill()
            : base()
        {
        }

        public InputCommand_Skill(SKILLTYPE skilltype )
            : base()
        {
            this.SkillType = skilltype;
        }

        public InputCommand_Skill(STATE state, SKILLTYPE skillid)
            : base(state)
        {
            this.SkillType = skillid;
        }

        /// <summary>
        /// True only while the input state is TOUCH; RELEASE returns false.
        /// </summary>
        public bool Enable()
        {
            if (this.InputState == STATE.TOUCH)
            {
                return true;
            }
            return false;
        }
		/// <summary>
		/// After the base fields, only SkillType is written, as a 32-bit int; Direction is not
		/// included in this record.
		/// </summary>
		override protected void OnSerialize(System.IO.BinaryWriter writer)
        {
			base.OnSerialize(writer);
			writer.Write((int)this.SkillType);
        }
        override protected void OnDeSerialize(System.IO.BinaryReader reader)
        {
			base.OnDeSerialize(reader);
			// The int is cast back without a range check, so a value outside 0 to 6 yields an
			// unnamed SKILLTYPE.
			this.SkillType = (SKILLTYPE)reader.ReadInt32();
        }
        public static void Serialize(InputCommand_Skill obj, System.IO.BinaryWriter bw)
        {
            obj.OnSerialize(bw);
        }

        /// <summary>
        /// Starts from a default instance and overwrites the base fields and SkillType from the
        /// stream.
        /// </summary>
        public static InputCommand_Skill DeSerialize(System.IO.BinaryReader reader)
        {
            InputCommand_Skill obj = new InputCommand_Skill();
            obj.OnDeSerialize(reader);

            return obj;
        }
    }

    /// <summary>
    /// 跳跃控制输入
    /// </summary>
    public class InputCommand_Jump : InputCommand
    {
        public InputCommand_Jump()
            : base()
        {
        }
    }

    /// <summary>
    /// 闪避控制输入
    /// </summary>
    public class InputCommand_Grasp : InputCommand
    {
        public InputCommand_Grasp()
            : base()
        {
        }
    }

    /// <summary>
    /// 技能事件
    /// </summary>
    public class Command_AttackResult : StateCommand
    {
        public Command_AttackResult()
            : base()
        {
        }


    }

    /// <summary>
    /// 受击处理
    /// </summary>
    public class Command_BeHit : StateCommand
    {
        public Command_BeHit()
            : base()
        {
        }
    }
    
	/// <summary>
    /// 抓辅助世界
    /// </summary>
    public class Command_Capture : StateCommand
    {
		public enum EVENTTYPE
        {
            CAPTURE_SET = 0,
            CAPTURE_RELEASE = 1,
            CAPTURE_ATTACK = 2,			
        }
		/// <summary>
		/// No constructor sets this, so a new command starts as CAPTURE_SET, the zero value.
		/// </summary>
		public EVENTTYPE Event_Type { get; set; }
		
        public Command_Capture()
            : base()
        {
        }

    }
}
