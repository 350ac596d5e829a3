// Stand-in for the instant messaging server: what it knows of the RIS data, read from the RIS server stand-in's
// seed files (every part's, merged by table as that stand-in does): the studies (SITE_WORKLIST rows, for chats about
// a study) and the people (PERSON rows, for the names of the senders of broadcast messages).
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using InstantMessageServices.Models;

namespace IMServer
{
    public class WorklistData
    {
        private readonly Dictionary<decimal, SiteWorklist> mStudies = new Dictionary<decimal, SiteWorklist>();
        private readonly Dictionary<decimal, Person> mPeople = new Dictionary<decimal, Person>();

        /// <summary>
        /// RISSERVER_DATA when set, otherwise RISServerData next to the program.
        /// </summary>
        public static string DefaultFolder
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("RISSERVER_DATA");
                return string.IsNullOrEmpty(env) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RISServerData") : env;
            }
        }

        /// <summary>
        /// Every seed file of the folder, in name order as the RIS server stand-in reads them: their SITE_WORKLIST
        /// and PERSON rows, whatever part's file holds them (a later row of a key stands for an earlier one).
        /// </summary>
        public static WorklistData Load(string folder)
        {
            WorklistData data = new WorklistData();
            if (!Directory.Exists(folder))
            {
                Console.Error.WriteLine("No seed data folder " + folder);
                return data;
            }
            foreach (string file in Directory.GetFiles(folder, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
            {
                DataSet seed = read(file);
                if (seed.Tables.Contains("SITE_WORKLIST"))
                {
                    foreach (DataRow row in seed.Tables["SITE_WORKLIST"].Rows)
                    {
                        data.AddStudy(new SiteWorklist
                        {
                            SiteWorklistKey = number(row, "SITE_WORKLIST_KEY") ?? 0,
                            StatusKey = number(row, "STATUS_KEY") ?? 0,
                            PatientPersonKey = number(row, "PATIENT_PERSON_KEY") ?? 0,
                            OrderKey = number(row, "ORDER_KEY"),
                            RequestedProcedureId = number(row, "REQUESTED_PROCEDURE_ID"),
                            SpsId = number(row, "SPS_ID"),
                            PpsKey = number(row, "PPS_KEY"),
                            PpsCodeKey = number(row, "PPS_CODE_KEY"),
                            SpsCodeKey = number(row, "SPS_CODE_KEY"),
                            DictationKey = number(row, "DICTATION_KEY"),
                            ReportKey = number(row, "REPORT_KEY"),
                            LinkedId = number(row, "LINKED_ID"),
                            MessageCrKey = number(row, "MESSAGE_CR_KEY"),
                            Person = new Person { PersonKey = number(row, "PATIENT_PERSON_KEY") ?? 0, FirstName = text(row, "FIRST_NAME"), LastName = text(row, "LAST_NAME") },
                            Patient = new Patient { PersonKey = number(row, "PATIENT_PERSON_KEY") ?? 0, PermissionLevel = number(row, "PERMISSION_LEVEL") }
                        });
                    }
                }
                if (seed.Tables.Contains("PERSON"))
                {
                    foreach (DataRow row in seed.Tables["PERSON"].Rows)
                    {
                        data.AddPerson(new Person { PersonKey = number(row, "PERSON_KEY") ?? 0, FirstName = text(row, "FIRST_NAME"), LastName = text(row, "LAST_NAME") });
                    }
                }
            }
            return data;
        }

        private static DataSet read(string file)
        {
            DataSet dataSet = new DataSet();
            string xml = File.ReadAllText(file);
            if (xml.Contains("<SITE_WORKLIST>") || xml.Contains("<PERSON>"))
            {
                try
                {
                    dataSet.ReadXml(file);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Seed data file " + file + " not read: " + ex.Message);
                }
            }
            return dataSet;
        }

        private static decimal? number(DataRow row, string column)
        {
            decimal value;
            if (!row.Table.Columns.Contains(column) || row.IsNull(column)
                || !decimal.TryParse(Convert.ToString(row[column], CultureInfo.InvariantCulture), NumberStyles.Number, CultureInfo.InvariantCulture, out value))
            {
                return null;
            }
            return value;
        }

        private static string text(DataRow row, string column)
        {
            return row.Table.Columns.Contains(column) && !row.IsNull(column) ? Convert.ToString(row[column]) : string.Empty;
        }

        public void AddStudy(SiteWorklist study)
        {
            mStudies[study.SiteWorklistKey] = study;
        }

        public void AddPerson(Person person)
        {
            mPeople[person.PersonKey] = person;
        }

        public IEnumerable<SiteWorklist> Studies
        {
            get { return mStudies.Values; }
        }

        public SiteWorklist FindStudy(decimal? siteWorklistKey)
        {
            SiteWorklist study;
            return siteWorklistKey.HasValue && mStudies.TryGetValue(siteWorklistKey.Value, out study) ? study : null;
        }

        public Person FindPerson(long personKey)
        {
            Person person;
            return mPeople.TryGetValue(personKey, out person) ? person : new Person { PersonKey = personKey, FirstName = string.Empty, LastName = personKey.ToString() };
        }
    }
}
