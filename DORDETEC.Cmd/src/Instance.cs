/*
 * Hands out one lazily created instance per model type. Each instance is kept in a static field,
 * built on the first call with no locking, and returned unchanged by every later call.
 */
namespace DORDETEC.Cmd
{
    //单例模式
    //使用sealed类 确保系统中无法从此类继承

    /// <summary>
    /// 取得类的新实例
    /// </summary>
    public sealed class Instance
    {

        private static DosModel dm = null;
        /// <summary>
        /// 创建Dos操作实例
        /// </summary>
        /// <returns><see cref="DosModel"/></returns>
        public static DosModel CreateDosModel()
        {
            if (dm == null)
            {
                dm = new DosModel();
            }
            return dm;
        }

        private static ShellModel sm = null;
        /// <summary>
        /// 创建Shell操作实例
        /// </summary>
        /// <returns><see cref="ShellModel"/></returns>
        public static ShellModel CreateShellModel()
        {
            if (sm == null)
            {
                sm = new ShellModel();
            }
            return sm;
        }

        private static FastbootModel fm = null;
        /// <summary>
        /// 创建Fastboot操作实例
        /// </summary>
        /// <returns><see cref="FastbootModel"/></returns>
        public static FastbootModel CreateFastbootModel()
        {
            // The first call here runs the Cmdbase constructor with true, so from then on the
            // fastboot console exists and the shared Fastboot flag is set for every model.
            if (fm == null)
            {
                fm = new FastbootModel();
            }
            return fm;
        }

        /// <summary>
        /// 取得 DPInst实例.
        /// </summary>
        private static DPInstModel pm = null;

        /// <summary>
        /// 创建DPInst
        /// </summary>
        /// <returns><see cref="DPInstModel"/></returns>
        public static DPInstModel CreateDPInstModel()
        {
            if (pm == null)
            {
                pm = new DPInstModel();
            }
            return pm;
        }

    }
}
