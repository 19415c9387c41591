/*
 * Immutable message pairing a selected student with its group; the constructor takes the group
 * first and the student second.
 */
using Reanimator.Welrevex.Common.Entity;

namespace Reanimator.Welrevex.UI.Messages
{
    class StudentSelectedMessage
    {
        public readonly Student Student;
        public readonly Group  Group;

        public StudentSelectedMessage(Group group, Student student)
        {
            Group = group;
            Student = student;
        }
    }
}
