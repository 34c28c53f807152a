/*
 * Disposable contract that loads a project from a file, given a callback judging a Project's
 * compatibility, and saves one.
 */
using DRAVEVIO.DriveStartup.WizardEngine;
using System;

namespace DRAVEVIO.WizardEngine.Api.ProjectManagement
{
    public interface IProjectFileLoader : IDisposable
    {
        Project LoadFile(string filename, Func<Project, bool> checkProjectCompatiblity);

        void SaveProjectToFile(string filename);
    }
}
