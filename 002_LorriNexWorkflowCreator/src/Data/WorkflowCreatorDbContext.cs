/*
 * Entity Framework context over a SQLite file in the configuration directory, exposing the four
 * entity tables.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Proxies.Internal;
using Microsoft.EntityFrameworkCore.Proxies;
using LorriNex.Core.Models;
using LorriNex.WorkflowCreator.Data.Entities;

namespace LorriNex.WorkflowCreator.Data;

public class WorkflowCreatorDbContext : DbContext
{
    public DbSet<Workflow> Workflows { get; set; }
    public DbSet<Person> People { get; set; }
    public DbSet<DocSign> SignDocs { get; set; }
    public DbSet<ConvertedFiles> ConvertedDocuments { get; set; }

    protected override void OnConfiguring(DbContextOptionsBuilder options)
    {
        // ConfigDir is put directly in front of the file name, so it must end with a path
        // separator; lazy loading relies on the virtual navigations of Person and Workflow.
        base.OnConfiguring(options.UseLazyLoadingProxies().UseSqlite($"Data Source={CommonVars.ConfigDir}workflowDb.db"));

        if (options.IsConfigured)
            return;

        Database.Migrate();
    }
}
