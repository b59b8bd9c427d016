/*
 * Handles the same wallet-change notification by passing the changed user to the WindowGenerator
 * returned by GetGenerator.
 */
using MediatR;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using CaldaTec.Events;
using CaldaTec.View;

namespace CaldaTec.EventsHandlers
{
    class UserWalletChangeUpdateUiEventHandler : INotificationHandler<UserWalletChangedEvent>
    {
        protected WindowGenerator WindowGenerator { get; }

        public  UserWalletChangeUpdateUiEventHandler()
        {
            WindowGenerator = WindowGenerator.GetGenerator();
        }

        public async Task Handle(UserWalletChangedEvent notification, CancellationToken cancellationToken)
        {
            // WPF elements may be touched only on the dispatcher thread, so the update is
            // marshalled there, and Invoke blocks until it finishes.
            Application.Current.Dispatcher.Invoke(() =>
            {
                WindowGenerator.UpdateUser(notification.User);
            });
        }
    }
}
