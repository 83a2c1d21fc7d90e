/*
 * Places the stage scene's notice images over chapter points on the stage map. Awake collects the
 * RectTransform of every child Image, and Initilaize moves the first chpaterMax_ of them to the
 * canvas positions of StageMap's notice points.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageNoticeControl : MonoBehaviour
{
    [SerializeField]
    int chpaterMax_;
    #region singleton
    public static StageNoticeControl SP;
    #endregion
    #region notice
    private RectTransform[] noticeTransformArray_;
    #endregion

    void Awake()
    {
        SP = this;

        Image[] imageArray = GetComponentsInChildren<Image>();
        noticeTransformArray_ = new RectTransform[imageArray.Length];
        for (int i = 0; i < imageArray.Length; ++i)
        {
            noticeTransformArray_[i] = imageArray[i].rectTransform;
        }
    }

    public void Initilaize()  // StageMap.Initialize() 가 먼저 호출되어 있어야 한다.
    {
        int nIndex = 0;
        for (int i = 0; i < chpaterMax_; ++i)
        {
            // chpaterMax_ must not exceed the child Image count or the length of
            // NoticePositionArray, or the indexing throws. The z coordinate is reset to 0.
            Vector3 pos = StageMap.SP.WorldToCanvas(StageMap.SP.NoticePositionArray[i].position);
            noticeTransformArray_[nIndex++].anchoredPosition3D = new Vector3(pos.x, pos.y, 0.0f);
        }
    }
}
