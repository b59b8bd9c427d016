/*
 * MediatR notification that carries the User whose wallet changed to its handlers.
 */
using MediatR;
using CaldaTec.Model.DbModels;

namespace CaldaTec.Events
{
    class UserWalletChangedEvent :INotification
    {
        public User User { get; set; }
    }
}
