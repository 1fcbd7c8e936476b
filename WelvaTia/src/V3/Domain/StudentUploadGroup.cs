/*
 * Batches StudentForUpload entries with settable upload-state flags and a zip sequence number.
 * Students are reached only via GetStudents and AddStudent; each add refreshes LastUpdateTime,
 * first set at construction.
 */
using System;
using System.Collections.Generic;
using log4net;
using System.Windows.Forms;

namespace WelvaTia.V3.Domain
{
    public class StudentUploadGroup
    {
        private List<StudentForUpload> Students { get; set; }
        public DateTime LastUpdateTime { get; set; }

        public int ZipSequence { get; set; }
        public bool UploadComplete { get; set; }
        public bool ImageUploaded { get; set; }
        public bool IsZiped { get; set; }
        public bool IsZipping { get; set; }
        public bool IsError { get; set; }
        public bool IsFinished { get; set; }


        public StudentUploadGroup()
        {
            Students = new List<StudentForUpload>();
            LastUpdateTime = DateTime.Now;
        }

        public List<StudentForUpload> GetStudents()
        {
            // Returns the live list, not a copy, so changes made through it skip the
            // LastUpdateTime refresh.
            return Students;
        }

        public void AddStudent(StudentForUpload stu)
        {
            Students.Add(stu);
            LastUpdateTime = DateTime.Now;
        }
    }
}
