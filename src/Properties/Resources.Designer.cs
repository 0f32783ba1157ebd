namespace RobotDiskRecovery.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("RobotDiskRecovery.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string STR_ABORT {
            get {
                return ResourceManager.GetString("STR_ABORT", resourceCulture);
            }
        }
        
        internal static string STR_APP_TOO_OLD {
            get {
                return ResourceManager.GetString("STR_APP_TOO_OLD", resourceCulture);
            }
        }
        
        internal static string STR_BACKUP_CORRUPT {
            get {
                return ResourceManager.GetString("STR_BACKUP_CORRUPT", resourceCulture);
            }
        }
        
        internal static string STR_BACKUP_OK {
            get {
                return ResourceManager.GetString("STR_BACKUP_OK", resourceCulture);
            }
        }
        
        internal static string STR_CONFIRM_OVERWRITE {
            get {
                return ResourceManager.GetString("STR_CONFIRM_OVERWRITE", resourceCulture);
            }
        }
        
        internal static string STR_DELETE {
            get {
                return ResourceManager.GetString("STR_DELETE", resourceCulture);
            }
        }
        
        internal static string STR_LOCATE_PRODUCT {
            get {
                return ResourceManager.GetString("STR_LOCATE_PRODUCT", resourceCulture);
            }
        }
        
        internal static string STR_NO_BACKUP_SELECTED {
            get {
                return ResourceManager.GetString("STR_NO_BACKUP_SELECTED", resourceCulture);
            }
        }
        
        internal static string STR_RECENT {
            get {
                return ResourceManager.GetString("STR_RECENT", resourceCulture);
            }
        }
        
        internal static string STR_REFRESH {
            get {
                return ResourceManager.GetString("STR_REFRESH", resourceCulture);
            }
        }
        
        internal static string STR_RESTORE_IMPOSSIBLE {
            get {
                return ResourceManager.GetString("STR_RESTORE_IMPOSSIBLE", resourceCulture);
            }
        }
        
        internal static string STR_SELECT_BACKUP {
            get {
                return ResourceManager.GetString("STR_SELECT_BACKUP", resourceCulture);
            }
        }
        
        internal static string STR_SETTINGS {
            get {
                return ResourceManager.GetString("STR_SETTINGS", resourceCulture);
            }
        }
        
        internal static string STR_USER {
            get {
                return ResourceManager.GetString("STR_USER", resourceCulture);
            }
        }
        
        internal static string STR_WARNINGS {
            get {
                return ResourceManager.GetString("STR_WARNINGS", resourceCulture);
            }
        }
        
        internal static string STR_WRITE_DISK {
            get {
                return ResourceManager.GetString("STR_WRITE_DISK", resourceCulture);
            }
        }
        
        internal static string ABORTED {
            get {
                return ResourceManager.GetString("ABORTED", resourceCulture);
            }
        }
        
        internal static string DISK_NOT_FOUND {
            get {
                return ResourceManager.GetString("DISK_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string DISK_WRITTEN {
            get {
                return ResourceManager.GetString("DISK_WRITTEN", resourceCulture);
            }
        }
        
        internal static string PRODUCT_DIR_ERROR {
            get {
                return ResourceManager.GetString("PRODUCT_DIR_ERROR", resourceCulture);
            }
        }
        
        internal static string WRITE_ERROR {
            get {
                return ResourceManager.GetString("WRITE_ERROR", resourceCulture);
            }
        }
        
        internal static string WRITING_DISK {
            get {
                return ResourceManager.GetString("WRITING_DISK", resourceCulture);
            }
        }
    }
}
