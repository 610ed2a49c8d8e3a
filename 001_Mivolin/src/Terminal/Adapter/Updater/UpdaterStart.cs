/*
 * Entry point that initialises the IoC container before creating and running the updater, since
 * the runner resolves its tasks from it.
 */
using System;
using Mivolin.Common.Utility;
using Mivolin.Terminal.Adapter.Updater;

namespace Mivolin.Terminal.Adapter.Updater
{
    public static class UpdaterStart
    {
        [STAThread]
        public static void Main()
        {
            IoC.Initialise(ContainerBuilder.Build());
            var updateRunner = new UpdateRunner();
            updateRunner.RunUpdate();
        }
    }
}
