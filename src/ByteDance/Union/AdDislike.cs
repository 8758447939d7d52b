/*
 * Wraps a Java dislike controller object and forwards calls to it by method name through Unity's
 * Android bridge. The listener is wrapped in a DislikeInteractionCallback before it is handed to
 * Java, and showing the dialog is a plain call with no arguments.
 */
using UnityEngine;

namespace ByteDance.Union
{
    /// <summary>
    /// Dislike控制器
    /// <para>
    /// 使用后自行调用<seealso cref="ShowDislikeDialog"/>即可显示不喜欢窗口。
    /// 可自定义不喜欢按钮ui,需要设置<seealso cref="SetDislikeInteractionCallback(IDislikeInteractionListener)"/>的回掉。
    /// </para>
    /// <para>使用样例：</para>
    /// <code>
    /// AdDislike dislike = /* 获得Dislike实例 */;
    /// dislike.SetDislikeInteractionCallback(new DislikeItemHandler());
    /// dislike.ShowDislikeDialog();
    /// </code>
    /// </summary>
    public sealed class AdDislike
    {
        private readonly AndroidJavaObject ad;

        /// <summary>
        /// Only code in the same assembly can create instances, and it supplies the Java object
        /// that every call is sent to.
        /// </summary>
        internal AdDislike(AndroidJavaObject ad)
        {
            this.ad = ad;
        }

        /// <summary>
        /// 设置Dislike回调
        /// </summary>
        /// <param name="listener">回调</param>
        public void SetDislikeInteractionCallback(IDislikeInteractionListener listener)
        {
            // This local named ad shadows the field, so the next line uses this.ad to reach the
            // Java object.
            DislikeInteractionCallback ad = new DislikeInteractionCallback(listener);
            this.ad.Call("setDislikeInteractionCallback", ad);
        }

        /// <summary>
        /// 弹出不喜欢窗口
        /// </summary>
        public void ShowDislikeDialog()
        {
            ad.Call("showDislikeDialog");
        }
    }
}
