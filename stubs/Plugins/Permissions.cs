// Stand-in for Plugin.Permissions: the phone's permission dialog, which here grants what is asked.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Unknown, Storage, MediaLibrary, Location, Camera }
    public enum PermissionStatus { Unknown, Denied, Granted }
}

namespace Plugin.Permissions
{
    public class CrossPermissions
    {
        public static CrossPermissions Current { get; } = new CrossPermissions();
        readonly HashSet<Permission> granted = new HashSet<Permission>();

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
            => Task.FromResult(granted.Contains(permission) ? PermissionStatus.Granted : PermissionStatus.Denied);

        /// <summary>
        /// Grants every permission asked for without a dialog, whereas Plugin.Permissions asks the
        /// user, who may deny.
        /// </summary>
        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            foreach (var p in permissions)
                granted.Add(p);
            return Task.FromResult(permissions.ToDictionary(p => p, p => PermissionStatus.Granted));
        }
    }
}
