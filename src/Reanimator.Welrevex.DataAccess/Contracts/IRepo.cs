/*
 * Entity-specific operations for students, groups, sessions and actions; in Repo each create and
 * delete saves at once, the two bool creates return false for a duplicate name, and the Get
 * methods load related entities.
 */
using System.Collections.Generic;
using Reanimator.Welrevex.Common.Entity;

namespace Reanimator.Welrevex.DataAccess
{
    public interface IRepo
    {
        bool CreateStudent(Student entity);

        bool CreateGroup(Group entity);

        void CreateSession(Session entity);

        void CreateAction(Action entity);

        void DeleteStudent(Student entity);

        void DeleteGroup(Group entity);

        void DeleteSession(Session entity);

        void DeleteAction(Action entity);

        List<Student> GetStudents();

        Student GetStudentById(int id);

        List<Group> GetGroups();

        List<Session> GetSessions();

        List<Session> GetSessionsByStudent(Student student);
        
        List<Action> GetActions();
        
    }
}
