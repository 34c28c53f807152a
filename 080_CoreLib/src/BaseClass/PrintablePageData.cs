/*
 * Carries the header data for one printed report page: report name, drive identity fields, custom
 * text, page number, first-page flag and print date. These are plain CLR properties over backing
 * fields and raise no change notification. TotalPages is a WPF dependency property, so it can be a
 * binding target and can change after the pages exist, with bound elements picking up the new
 * value. A caller can therefore fill the per-page fields up front and set the total later.
 */
using System;
using System.Windows;

namespace Core.Lib.BaseClass
{
    public class PrintablePageData : DependencyObject
    {
        /// <summary>
        /// Registered under the name "TotalPages" with type int and default 0, which TotalPages
        /// returns until a value is set.
        /// </summary>
        public static readonly DependencyProperty TotalPagesProperty = DependencyProperty.Register("TotalPages", typeof(int), typeof(PrintablePageData), new UIPropertyMetadata(0));

        private string customInfo;

        private string driveModel;

        private string driveName;

        private string driveSerial;

        private string driveType;

        private string driveUserVersion;

        private bool isFirstPage;

        /// <summary>
        /// Set by the caller; nothing here ties it to TotalPages or IsFirstPage.
        /// </summary>
        private int pageNumber;

        private DateTime printDate;

        private string reportName;

        public string CustomInfo
        {
            get
            {
                return this.customInfo;
            }

            set
            {
                this.customInfo = value;
            }
        }

        public string DriveModel
        {
            get
            {
                return this.driveModel;
            }

            set
            {
                this.driveModel = value;
            }
        }

        public string DriveName
        {
            get
            {
                return this.driveName;
            }

            set
            {
                this.driveName = value;
            }
        }

        public string DriveSerial
        {
            get
            {
                return this.driveSerial;
            }

            set
            {
                this.driveSerial = value;
            }
        }

        public string DriveType
        {
            get
            {
                return this.driveType;
            }

            set
            {
                this.driveType = value;
            }
        }

        public string DriveUserVersion
        {
            get
            {
                return this.driveUserVersion;
            }

            set
            {
                this.driveUserVersion = value;
            }
        }

        public bool IsFirstPage
        {
            get
            {
                return this.isFirstPage;
            }

            set
            {
                this.isFirstPage = value;
            }
        }

        public int PageNumber
        {
            get
            {
                return this.pageNumber;
            }

            set
            {
                this.pageNumber = value;
            }
        }

        public DateTime PrintDate
        {
            get
            {
                return this.printDate;
            }

            set
            {
                this.printDate = value;
            }
        }

        public string ReportName
        {
            get
            {
                return this.reportName;
            }

            set
            {
                this.reportName = value;
            }
        }

        public int TotalPages
        {
            get
            {
                // GetValue returns object. The registered int type and default 0 keep this
                // unboxing cast valid.
                return (int)this.GetValue(TotalPagesProperty);
            }

            set
            {
                // SetValue goes through the dependency property system, so it must run on the
                // thread that owns this object, and WPF throws otherwise.
                this.SetValue(TotalPagesProperty, value);
            }
        }
    }
}
