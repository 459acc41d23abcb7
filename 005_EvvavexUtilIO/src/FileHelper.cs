/*
 * Gives the built-in Users group Modify rights on a directory, checks whether that group already
 * has them, and tests whether a file can be opened exclusively. Both permission methods turn the
 * well-known Users SID into an account name and work on the directory's access control list. Any
 * exception in them becomes a false result.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Evvavex.Util.IO
{
    public static class FileHelper
    {
        /// <summary>
        /// Both the grant and the check use this one mask, so the check looks for exactly what the
        /// grant writes.
        /// </summary>
        private const FileSystemRights FILE_GENERIC_MODIFY_PERMISSION = FileSystemRights.Modify;

        public static bool GrantModifyPermissionToAllUsers(string path)
        {
            try
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(path);
                DirectorySecurity directorySecurity = directoryInfo.GetAccessControl();

                // 获取"Users"组的SID
                SecurityIdentifier usersSID = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
                // Translating the well-known SID yields the group name as the system localizes it,
                // so no literal group name is needed.
                NTAccount usersGroup = (NTAccount)usersSID.Translate(typeof(NTAccount));

                // 清除"Users"组的所有访问权限
                directorySecurity.PurgeAccessRules(usersGroup);

                // 添加"Users"组的修改权限（使用已定义的权限掩码）
                FileSystemAccessRule rule = new FileSystemAccessRule(
                    usersGroup,
                    FILE_GENERIC_MODIFY_PERMISSION, // 修改权限（读取、写入、执行和删除权限）
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, // 子目录和文件继承此规则
                    PropagationFlags.None, // 规则继续传播到子文件
                    AccessControlType.Allow // 允许此权限
                );

                directorySecurity.AddAccessRule(rule);
                // Nothing is written to disk until this call. Any failure up to here, such as a
                // missing path or lacking rights, returns false.
                directoryInfo.SetAccessControl(directorySecurity);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool HasModifyPermissionForAllUsers(string path)
        {
            try
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(path);
                DirectorySecurity directorySecurity = directoryInfo.GetAccessControl();

                // 获取"Users"组的SID
                SecurityIdentifier usersSID = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
                NTAccount usersGroup = (NTAccount)usersSID.Translate(typeof(NTAccount));

                // 获取路径的访问控制列表中的所有规则
                AuthorizationRuleCollection rules = directorySecurity.GetAccessRules(true, true, typeof(NTAccount));

                // 检查是否有"Users"组的规则
                foreach (FileSystemAccessRule rule in rules)
                {
                    // Inherited rules count too. A rule must hold every Modify bit, so Read alone
                    // fails while FullControl passes. Only Allow rules are examined.
                    if (rule.IdentityReference.Value.Equals(usersGroup.Value) && (rule.FileSystemRights & FILE_GENERIC_MODIFY_PERMISSION) == FILE_GENERIC_MODIFY_PERMISSION && rule.AccessControlType == AccessControlType.Allow) // 使用已定义的权限掩码
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool IsFileInUse(string filePath) => IsFileInUse(new FileInfo(filePath));

        public static bool IsFileInUse(FileInfo fileInfo)
        {
            try
            {
                // FileShare.None makes Open throw IOException if another handle is open. A missing
                // file also counts as in use, since FileNotFoundException is an IOException. Other
                // exceptions propagate.
                using (fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.None))
                    return false;
            }
            catch (IOException)
            {
                return true;
            }
        }
    }
}
