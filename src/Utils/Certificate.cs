/*
 * Selects a signing certificate and an encryption certificate through a CertificateLib collection
 * object. CAInit must run first, because both Init methods configure and Load the one shared
 * CertificateCollectionX without a null check. Each Init sets the same properties and differs only
 * in CF_KeyUsage. Its result is either the first loaded certificate or one picked in a dialog,
 * stored in its own field and exposed through GetSignCer or GetEncCer.
 */
using System;
using System.Security.Cryptography.X509Certificates;

using CertificateLib;


namespace ZennoZa.Utils
{
    public class Certificate
    {
        //CA账户章证书
        private CertificateXClass SignCer = null;
        /// <summary>
        /// Both certificate fields stay null until the matching Init method succeeds.
        /// </summary>
        private CertificateXClass EncCer = null;
        //CA数字证书集合
        private CertificateCollectionXClass CertificateCollectionX = null;

        /// <summary>
        /// Set only when CAInit fails and never cleared afterwards.
        /// </summary>
        public string message = "";

        #region 属性
        /// <summary>
        /// 获取签名证书
        /// </summary>
        public CertificateXClass GetSignCer
        {
            get
            {
                return this.SignCer;
            }
        }


        /// <summary>
        /// 获取加密证书
        /// </summary>
        public CertificateXClass GetEncCer
        {
            get
            {
                return this.EncCer;
            }
        }
        #endregion
        #region 证书操作函数

        /// <summary>
        /// 初始化CA组件
        /// </summary>
        public bool CAInit()
        {
            try
            {
                this.CertificateCollectionX = new CertificateCollectionXClass();
                // Construction either returns an object or throws, so any failure arrives through
                // the catch below rather than through the false branch.
                if (this.CertificateCollectionX != null)
                    return true;
                else 
                    return false;
            }
            catch (Exception e)
            {
                message = "CA组件实例化失败：" + e.Message;
                return false;
            }
        }

        /// <summary> 
        /// 初始化加密证书 
        /// </summary> 
        public bool InitEncCer()
        {
            // The properties are set again on every call because InitSignCer changes the same
            // shared collection; whichever method runs last leaves its CF_KeyUsage in place.
            this.CertificateCollectionX.CryptoInterface = 1;
            this.CertificateCollectionX.ProviderModuleName = "SKF_USBKeyAPI_Tencent.dll";

            this.CertificateCollectionX.Quiet = 1;
            this.CertificateCollectionX.CF_KeyUsage = 16;

            // Return code 0 gives false and leaves EncCer as it was; 1 takes the first entry; any
            // other value, including a negative one, opens the selection dialog.
            int returnCode = this.CertificateCollectionX.Load();

            if (returnCode == 0)
                return false;
            else if (returnCode == 1)
            {   //返回第一张证书
                this.EncCer = (CertificateXClass)this.CertificateCollectionX.GetAt(0);
                return true;
            }
            else
            {   //弹出框选择当前证书
                this.EncCer = (CertificateXClass)this.CertificateCollectionX.SelectCertificateDialog();
                return true;
            }
        }

        /// <summary>
        /// 初始化签名证书
        /// </summary>
        public bool InitSignCer()
        {
            this.CertificateCollectionX.CryptoInterface = 1;
            this.CertificateCollectionX.ProviderModuleName = "SKF_USBKeyAPI_Tencent.dll";

            this.CertificateCollectionX.Quiet = 1;
            // The only difference from InitEncCer is this value and the field that receives the
            // result.
            this.CertificateCollectionX.CF_KeyUsage = 32;

            int returnCode = this.CertificateCollectionX.Load();

            if (returnCode == 0)
                return false;
            else if (returnCode == 1)
            {   //返回第一张证书
                this.SignCer = (CertificateXClass)this.CertificateCollectionX.GetAt(0);
                return true;
            }
            else
            {   //弹出框选择当前账户证书
                this.SignCer = (CertificateXClass)this.CertificateCollectionX.SelectCertificateDialog();
                return true;
            }
        }

        #endregion
    }
}
