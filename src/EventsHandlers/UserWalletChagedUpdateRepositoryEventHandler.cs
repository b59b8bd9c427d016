/*
 * Persists a user whose wallet changed. On each notification, it marks the user as updated through
 * its own unit of work, saves asynchronously, and then disposes that unit of work.
 */
using MediatR;
using System.Threading;
using System.Threading.Tasks;
using CaldaTec.Dal.DatabaseContext;
using CaldaTec.Dal.RepoInfrastructure;
using CaldaTec.Events;

namespace CaldaTec.EventsHandlers
{
    class UserWalletChagedUpdateRepositoryEventHandler : INotificationHandler<UserWalletChangedEvent>
    {
        protected UnitOfWork<QuaviriaDbContext> DbContext { get; }

        public UserWalletChagedUpdateRepositoryEventHandler()
        {
            DbContext = new UnitOfWork<QuaviriaDbContext>();
        }

        public async Task Handle(UserWalletChangedEvent notification, CancellationToken cancellationToken)
        {
            try
            {
                DbContext.UserRepository.Update(notification.User);
                await DbContext.SaveAsync();
            }
            finally
            {
                // Disposal runs even if the save throws, so the context and its SQLite connection
                // are released.
                DbContext.Dispose();
            }
        }
    }
}
