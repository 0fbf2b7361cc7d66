/*
 * Declares user management: reading one user record, reading all users, adding and removing users,
 * and setting a user's default group by name.
 */
using System;
using DPI.Util;

namespace PRINENOR.Controls.ViewModels
{
    public interface IUserGroupModel
    {
        User GetUserData( );

        ObservableCollectionEx<User> GetAllUsersData();
        void AddUser(User user);
        void RemoveUser(User user);

        void UpdateDefaultGroup(String userName, String subGroupName);
    }
}
