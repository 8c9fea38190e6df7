namespace GameModel
{
    /// <summary>
    /// Camp book (hero collection by camp). The server pushes a notice when the camp info changed;
    /// the model keeps that as a pending notice for the camp book view.
    /// </summary>
    public class CampBookData : ModelData
    {
        public bool m_bCampInfoNotice = false;

        public void OnCampInfoNoticeNtf()
        {
            m_bCampInfoNotice = true;
        }

        public override void Clear()
        {
            m_bCampInfoNotice = false;
        }
    }
}
