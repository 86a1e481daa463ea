/*
 * Process-wide static session state that the forms and helpers read and write. projectDir in
 * particular fixes the paths EncryptExportLib builds, and ClearAllSettings returns every field to
 * null or false.
 */
namespace ZennoZa.Utils
{
	public static class GlobalSettings
	{
		public static string zbFilePath;//投标工程文件（.egpp/.zsp）路径
		public static string projectDir;//项目编号
		public static bool isPhaseOne;//是否资格预审阶段（.zs/.zsp）
		public static string XMMC;//项目名称
		public static string nowMenu;//当前页面
		public static bool isSave;//是否本次已经保存过
		public static bool haveTBFile;//是否有投标文件
		public static bool haveTBGCList;//是否有投标工程量清单
		public static bool tbIsQz;//是否签章投标文件
		public static bool tbListIsQz;//是否签章工程量清单
		public static bool isQz;//是否同时签章
		public static string GCListFilePath;//工程量清单解压目录
		public static string ZBBH;//const招标编号
		public static string GYSBH;//供应商编号
		/// <summary>
		/// EncryptFile sets this to true once encryption succeeds.
		/// </summary>
		public static bool isJmSave;//是否本次已经保存过加密投标文件

        public static bool haveZBGCList;//是否生成过招标工程量清单
		// 清除所有全局变量的值
		public static void ClearAllSettings()
		{
            // Resets only these fields; the paths and the annex document that EncryptExportLib has
            // already cached keep their old values.
            zbFilePath = null;
            projectDir = null;
            XMMC = null;
            nowMenu = null;
            GCListFilePath = null; 
            ZBBH = null;
            GYSBH = null;
            isPhaseOne = false;
            isSave = false;
            haveTBFile = false;
            haveTBGCList = false;
            tbIsQz = false;
            tbListIsQz = false;
            isQz = false;
            isJmSave = false;
            haveZBGCList = false;
        }
    }
}
