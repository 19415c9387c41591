/*
 * Implements IRepo on one IDataContext: each create or delete stages the change and commits at
 * once, and reads use Include to load related entities before ToList or FirstOrDefault runs the
 * query. Because the context is shared, each Commit here also saves any other change pending in
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Reanimator.Welrevex.Common.Entity;

namespace Reanimator.Welrevex.DataAccess
{
    public class Repo : IRepo
    {
        private IDataContext dataContext;

        public Repo(IDataContext dataContext)
        {
            this.dataContext = dataContext;
        }

        public bool CreateStudent(Student entity)
        {
            // With a student named "A" already saved, adding another "A" returns false and saves
            // nothing; otherwise the student is added, committed and true returned.
            if (dataContext.Query<Student>().Any(_ => _.Name.Equals(entity.Name)))
                return false;
            dataContext.Create(entity);
            dataContext.Commit();
            return true;
        }

        public bool CreateGroup(Group entity)
        {
            // Same name check as CreateStudent, applied to groups.
            if (dataContext.Query<Group>().Any(_ => _.Name.Equals(entity.Name)))
                return false;
            dataContext.Create(entity);
            dataContext.Commit();
            return true;
        }

        public void CreateSession(Session entity)
        {
            // Sessions and actions have no duplicate check; every call inserts.
            dataContext.Create(entity);
            dataContext.Commit();
        }

        public void CreateAction(Action entity)
        {
            dataContext.Create(entity);
            dataContext.Commit();
        }

        public void DeleteStudent(Student entity)
        {
            // The delete cascades, taking the student's sessions and their actions, compressions
            // and ventilations.
            dataContext.Delete(entity);
            dataContext.Commit();
        }

        public void DeleteGroup(Group entity)
        {
            // Also removes the group's students and, through them, their sessions.
            dataContext.Delete(entity);
            dataContext.Commit();
        }

        public void DeleteSession(Session entity)
        {
            dataContext.Delete(entity);
            dataContext.Commit();
        }

        public void DeleteAction(Action entity)
        {
            dataContext.Delete(entity);
            dataContext.Commit();
        }

        public List<Student> GetStudents()
        {
            return dataContext.Query<Student>()
                .Include(_ => _.Group)
                .Include(_ => _.Sessions)
                .ToList();
        }

        public Student GetStudentById(int id)
        {
            // Returns null when no student has this id.
            return dataContext.Query<Student>()
                .Include(_ => _.Group)
                .Include(_ => _.Sessions)
                .FirstOrDefault(_ => _.Id.Equals(id));
        }

        public List<Group> GetGroups()
        {
            return dataContext.Query<Group>().Include(_ => _.Students).ToList();
        }

        public List<Session> GetSessions()
        {
            return dataContext.Query<Session>()
                .Include(_ => _.Student)
                .Include(_ => _.Actions)
                .Include(_ => _.Compressions)
                .Include(_ => _.Ventilations)
                .ToList();
        }

        public List<Session> GetSessionsByStudent(Student student)
        {
            // Unlike GetSessions, the Student navigation is not loaded here.
            return dataContext.Query<Session>().Where(_ => _.Student.Equals(student)).Include(_ => _.Compressions)
                .Include(_ => _.Ventilations)
                .Include(_ => _.Actions).ToList();
        }

        public List<Action> GetActions()
        {
            return dataContext.Query<Action>().Include(_ => _.Session).ToList();
        }
    }
}
