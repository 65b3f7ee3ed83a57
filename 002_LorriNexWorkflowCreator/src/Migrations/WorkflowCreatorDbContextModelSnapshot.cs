/*
 * Records the Entity Framework model that the migrations tooling compares with the current entity
 * classes when a new migration is added. It declares each of the four tables with its columns,
 * SQLite storage types and key, then the Person-to-Workflow relationship. Entity types are named
 * by full-name strings, not CLR types.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using LorriNex.WorkflowCreator.Data;

namespace LorriNex.WorkflowCreator.Migrations
{
    [DbContext(typeof(WorkflowCreatorDbContext))]
    partial class WorkflowCreatorDbContextModelSnapshot : ModelSnapshot
    {
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Records the EF Core version that this model was built with.
            modelBuilder.HasAnnotation("ProductVersion", "5.0.6");

            modelBuilder.Entity("LorriNex.WorkflowCreator.Data.Entities.ConvertedFiles", b =>
                {
                    // Int keys are value-generated on add by convention, so the database assigns
                    // them on insert.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    // Recorded as required, so the column is NOT NULL in the schema that these
                    // migrations build.
                    b.Property<string>("ConvertedFilePath")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("OriginalFilePath")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.ToTable("ConvertedFiles");
                });

            modelBuilder.Entity("LorriNex.WorkflowCreator.Data.Entities.DocSign", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    // DocId is a plain integer, with no relationship to another table recorded.
                    b.Property<int>("DocId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("SignReason")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    // The class gives Template a default of 0, but no database default is
                    // recorded; the value comes from the entity on insert.
                    b.Property<int>("Template")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.ToTable("DocSign");
                });

            modelBuilder.Entity("LorriNex.WorkflowCreator.Data.Entities.Person", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("ActionField")
                        .HasColumnType("INTEGER");

                    b.Property<string>("CellField")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int>("DocIDField")
                        .HasColumnType("INTEGER");

                    // The two JSON text columns are the only Person strings recorded as optional,
                    // so they accept null.
                    b.Property<string>("DocumentTagFieldInfoJson")
                        .HasColumnType("TEXT");

                    b.Property<string>("DocumentTagTextFieldInfoJson")
                        .HasColumnType("TEXT");

                    b.Property<string>("EmailField")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("FirstNameField")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("LastNameField")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int>("ProxyAllowedField")
                        .HasColumnType("INTEGER");

                    // TagName has no NotMapped attribute, so the view data it holds is stored as a
                    // column.
                    b.Property<string>("TagName")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    // WorkflowId exists only in the model, as the foreign key to Workflows; Person
                    // has no matching property, so it is reached through the Workflow navigation
                    // or EF's shadow-property access.
                    b.Property<int>("WorkflowId")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    // Index on the foreign key, used when loading a workflow's people.
                    b.HasIndex("WorkflowId");

                    b.ToTable("People");
                });

            modelBuilder.Entity("LorriNex.WorkflowCreator.Data.Entities.Workflow", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("AutoRemindField")
                        .HasColumnType("INTEGER");

                    b.Property<int>("AutoSignWherePossible")
                        .HasColumnType("INTEGER");

                    // SQLite has no boolean type, so bools are stored as INTEGER 0 or 1.
                    b.Property<bool>("Completed")
                        .HasColumnType("INTEGER");

                    b.Property<string>("DocField")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("DocNameField")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    // DateTime values go into a TEXT column; this is the only nullable column that
                    // isn't a string.
                    b.Property<DateTime?>("DueDateField")
                        .HasColumnType("TEXT");

                    b.Property<int>("ExtensionField")
                        .HasColumnType("INTEGER");

                    b.Property<string>("FilePath")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("MessageField")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int>("PriorityField")
                        .HasColumnType("INTEGER");

                    b.Property<string>("SignReason")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int>("SlaField")
                        .HasColumnType("INTEGER");

                    b.Property<int>("TemplateId")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("UsesTemplate")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.ToTable("Workflows");
                });

            modelBuilder.Entity("LorriNex.WorkflowCreator.Data.Entities.Person", b =>
                {
                    // Each person belongs to exactly one workflow, and deleting a workflow deletes
                    // its people through the cascade.
                    b.HasOne("LorriNex.WorkflowCreator.Data.Entities.Workflow", "Workflow")
                        .WithMany("People")
                        .HasForeignKey("WorkflowId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // The navigation names tie this relationship to Person.Workflow and, below, to
                    // Workflow.People.
                    b.Navigation("Workflow");
                });

            modelBuilder.Entity("LorriNex.WorkflowCreator.Data.Entities.Workflow", b =>
                {
                    b.Navigation("People");
                });
#pragma warning restore 612, 618
        }
    }
}
