# Connects the primary project to the automation server, commits again and reads the link back.
# Arguments: the server's address, the user and the password.
import sys
server, user, password = sys.argv[1:4]
zaldetor.credentials.store(server, user, password)
project = projects.primary.zaldetor
try:
    project.connect(server, "first", "Line1")
except Exception as e:
    print("not linked (credentials kept: %s): %s" % (zaldetor.credentials.exist_for(server), e))
    raise
project.synchronize("second")
link = project.zaldetor_reference_info
print("linked to %s: project %d '%s', commit %d '%s'" % (link.server_url, link.project_id, link.project_name, link.commit_id, link.commit_message))
