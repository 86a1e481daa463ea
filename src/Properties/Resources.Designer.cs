namespace ZennoZa.Properties {
    /// <summary>
    ///   一个强类型的资源类，用于查找本地化的字符串等。
    /// </summary>
    // 此类是由 StronglyTypedResourceBuilder
    // 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        /// <summary>
        ///   返回此类使用的缓存的 ResourceManager 实例。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZennoZa.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        /// <summary>
        ///   使用此强类型资源类，为所有资源查找
        ///   重写当前线程的 CurrentUICulture 属性。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        internal static System.Drawing.Bitmap bs_title_bg {
            get {
                object obj = ResourceManager.GetObject("bs_title_bg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        internal static System.Drawing.Bitmap download {
            get {
                object obj = ResourceManager.GetObject("download", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        internal static System.Drawing.Bitmap logo {
            get {
                object obj = ResourceManager.GetObject("logo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查找类似 &lt;svg t=&quot;1693194118189&quot; class=&quot;icon&quot; viewBox=&quot;0 0 1024 1024&quot; version=&quot;1.1&quot; xmlns=&quot;http://www.w3.org/2000/svg&quot; p-id=&quot;4476&quot; width=&quot;200&quot; height=&quot;200&quot;&gt;&lt;path d=&quot;M657.6 222.656a20.48 20.48 0 0 0 27.52 29.504 522.816 522.816 0 0 1 358.592 523.456 20.512 20.512 0 0 0 20.288 20.704A20.48 20.48 0 0 0 1084.48 747.2a562.944 562.944 0 0 0-426.88-524.544m-295.616 0a604.928 604.928 0 0 0-426.88 524.544 20.704 20.704 0 0 0 20.704 20.544A20.928 20.928 0 0 0 40.096 747.2a562.56 562.56 0 0 1 358.272-523.84 20.48 20.48 0 0 0-29.376-28.8&quot; p-id=&quot;4477&quot;&gt;&lt;/path&gt;&lt;path d=&quot;M540.768 542.624v208.896a20.48 20.48 0 1 0 40.928 0v-208.8a20.48 20.48 0 1 0-40.96 0m0-209.952c0-11.296 9.216-20.512 20.48-20.512 0.096 0 0.096 0.064 0.16 0.064 11.296 0.096 20.416 9.216 20.416 20.48A20.48 20.48 0 0 1 561.28 354.08c-11.328 0.064-20.576-9.184-20.576-20.48M785.504 888.64a163.008 163.008 0 0 1-106.24 39.968h-297.76A163.776 163.776 0 0 1 274.88 888.64a163.648 163.648 0 0 1-50.88-118.176 20.48 20.48 0 0 1 40.96 0 122.624 122.624 0 0 0 122.304 122.368h297.888A122.88 122.88 0 0 0 808.096 808.384 120.96 120.96 0 0 0 754.24 708.48a122.144 122.144 0 0 0-124.384 13.408 122.4 122.4 0 0 0-47.296 92.512 20.48 20.48 0 0 1-19.808 21.088H562.56a20.512 20.512 0 0 1-20.512-19.808 163.008 163.008 0 0 1 63.328-123.36c59.168-45.536 139.808-52.096 204.128-16.8a163.2 163.2 0 0 1 68.32 66.3 162.784 162.784 0 0 1 16.48 145.248 163.2 163.2 0 0 1-40.352 62.816m-195.872-634.784A20.48 20.48 0 0 0 562.112 255.584v296a20.48 20.48 0 0 0 40.96 0v-296a20.48 20.48 0 0 0-20.352-20.896M296.864 740.416a121.536 121.536 0 0 0-44.032 76.928c-18.112 2.464-37.152 3.840-57.12 3.84-130.24 0-196.992-15.712-200.16-16.48a20.704 20.704 0 0 1-15.104-24.896 20.64 20.64 0 0 1 25.056-15.04c1.344 0.32 122.656 28.32 317.568-1.92A121.28 121.28 0 0 0 296.864 740.416m788.08 50.688c-3.104 0.768-69.888 16.48-200.128 16.48a805.248 805.248 0 0 1-57.152-3.84 121.216 121.216 0 0 0-44.096-77.056 120.16 120.16 0 0 0-49.312-24.192c195.52 30.304 316.16 2.304 317.344 2a20.48 20.48 0 0 1 9.696 39.744&quot; p-id=&quot;4478&quot;&gt;&lt;/path&gt;&lt;/svg&gt;.
        /// </summary>
        internal static string Person {
            get {
                return ResourceManager.GetString("Person", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        internal static System.Drawing.Bitmap pdf {
            get {
                object obj = ResourceManager.GetObject("pdf", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        internal static System.Drawing.Bitmap tips {
            get {
                object obj = ResourceManager.GetObject("tips", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        internal static System.Drawing.Bitmap title_bg {
            get {
                object obj = ResourceManager.GetObject("title_bg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
