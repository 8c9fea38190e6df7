// Namespaces that files of BattleVisual and BattleLogic import but take nothing from
// (CLSCollisionVisual: AIBehaviac, ZLSkill; CLSEffectWarning: ZLSkill; CLSSceneDynamicBg:
// XPathLevel; CLSHudComp: Data.CopyData.HDMethod; CLSScenePreLoad: DgMsgDefine;
// LSDelegateContainer_Pvm: 血拼策划表数据结构; AllowAllAssemblyVersionsDeserializationBinder:
// battlelogic, protocol.battlecmd). Declaring them lets those using
// directives resolve; no types live in them.
namespace AIBehaviac
{
}

namespace ZLSkill
{
}

namespace XPathLevel
{
}

namespace Data.CopyData.HDMethod
{
}

namespace DgMsgDefine
{
}

namespace 血拼策划表数据结构
{
}

namespace battlelogic
{
}

namespace protocol.battlecmd
{
}
