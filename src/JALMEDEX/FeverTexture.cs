/*
 * Two skin-indexed texture sets, one for fever and one for normal play, sharing the same index.
 */
using UnityEngine;

namespace JALMEDEX
{
    /// <summary>
    /// 角色贴图，按皮肤编号（从0开始）排列；挂在"Player/FeverTx"上
    /// </summary>
    public class FeverTexture : MonoBehaviour
    {
        public Texture2D[] m_FeverTextures;   //fever时的贴图
        public Texture2D[] m_NoFeverTextures; //平时的贴图
    }
}
