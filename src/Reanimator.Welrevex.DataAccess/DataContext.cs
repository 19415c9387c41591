/*
 * EF Core context that implements IDataContext over the SQLite tables for students, groups,
 * sessions, actions, compressions and ventilations. The write methods only change what the context
 * tracks, attaching an untracked entity first, and Commit or CommitAsync saves every pending
 * change together. The model makes every one-to-many link cascade on delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Reanimator.Welrevex.Common.Entity;
using Reanimator.Welrevex.Common.Entity.SessionModels;
using Action = Reanimator.Welrevex.Common.Entity.Action;
using Group = Reanimator.Welrevex.Common.Entity.Group;
using Student = Reanimator.Welrevex.Common.Entity.Student;

namespace Reanimator.Welrevex.DataAccess
{
    public sealed class DataContext : DbContext, IDataContext
    {
        public DbSet<Student> Students { get; set; }

        public DbSet<Group> Groups { get; set; }

        public DbSet<Session> Sessions { get; set; }

        public DbSet<Compression> Compressions { get; set; }

        public DbSet<Ventilation> Ventilations { get; set; }

        public DbSet<Action> Actions { get; set; }

        public DataContext(DbContextOptions<DataContext> options) : base(options)
        {
            // Creates the database file and schema only if they are missing; it runs on every
            // construction and applies no migrations.
            Database.EnsureCreated();
        }

        public void Create<T>(T entity) where T : class
        {
            Set<T>().Add(entity);
        }

        public void Update<T>(T entity) where T : class
        {
            var entry = Entry(entity);
            // Setting the state also starts tracking a detached entity; an entity already marked
            // Deleted stays Deleted, so a pending delete is not undone.
            if (entry.State != EntityState.Deleted) entry.State = EntityState.Modified;
        }

        public void Update<T>(T entity, System.Action<T> updateAction) where T : class
        {
            var set = Set<T>();
            // Attaching before the action records the current values as originals, so the action's
            // edits are seen as changes at save; attached afterwards, the edited values would
            // count as unchanged.
            if (Entry(entity).State == EntityState.Detached) set.Attach(entity);

            updateAction(entity);
        }

        public void Delete<T>(T entity) where T : class
        {
            var set = Set<T>();
            // Attaching first lets Remove mark a stored entity Deleted; an entity still in the
            // Added state is instead just dropped from tracking.
            if (Entry(entity).State == EntityState.Detached) set.Attach(entity);

            set.Remove(entity);
        }

        public void DeleteRange<T>(ICollection<T> entities) where T : class
        {
            var set = Set<T>();
            // As in Delete, every untracked entity is attached before all of them are removed.
            foreach (var entity in entities)
                if (Entry(entity).State == EntityState.Detached)
                    set.Attach(entity);

            set.RemoveRange(entities);
        }

        public IQueryable<T> Query<T>() where T : class
        {
            return Set<T>();
        }

        public void Commit()
        {
            SaveChanges();
        }

        public Task CommitAsync()
        {
            return SaveChangesAsync();
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Cascades chain: deleting a Group deletes its Students, then each Student's Sessions,
            // then each Session's Actions, Compressions and Ventilations.
            modelBuilder.Entity<Student>().HasKey(_ => _.Id);
            modelBuilder.Entity<Student>().HasMany(_ => _.Sessions).WithOne(_ => _.Student)
                .OnDelete(DeleteBehavior.Cascade);

            modelBuilder.Entity<Group>().HasKey(_ => _.Id);
            modelBuilder.Entity<Group>().HasMany(_ => _.Students).WithOne(_ => _.Group)
                .OnDelete(DeleteBehavior.Cascade);

            modelBuilder.Entity<Session>().HasKey(_ => _.Id);
            modelBuilder.Entity<Session>().HasMany(_ => _.Actions).WithOne(_ => _.Session)
                .OnDelete(DeleteBehavior.Cascade);
            modelBuilder.Entity<Session>().HasMany(_ => _.Compressions).WithOne(_ => _.Session)
                .OnDelete(DeleteBehavior.Cascade);
            modelBuilder.Entity<Session>().HasMany(_ => _.Ventilations).WithOne(_ => _.Session)
                .OnDelete(DeleteBehavior.Cascade);

            modelBuilder.Entity<Action>().HasKey(_ => _.Id);

            modelBuilder.Entity<Compression>().HasKey(_ => _.Id);

            modelBuilder.Entity<Ventilation>().HasKey(_ => _.Id);
        }
    }
}
