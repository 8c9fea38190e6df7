/*
 * Avatar subclass that adds its trunk's main game object to the render list after the base Init.
 * Its SetRender only calls the base version.
 */
namespace JalreRia
{
    internal class ItemAvatar : AvatarBase
    {
        public override void Init(object obj)
        {
            base.Init(obj);
            AddRenderList(this.m_trunk.GetMainGameObj());
        }

        public override void SetRender(bool bRender)
        {
            base.SetRender(bRender);
        }
    }
}
